/*
 * Drives OralHealthForm.aspx through FormPage as a browser would and checks the returned HTML, the
 * OralHealth row read back through UnitOfWorkScope and the lines the host's services wrote to the
 * log. Most cases start from SaveNewForm, so they need referral 1 and its patient in the database.
 * Edits post back the fields scraped from the last page with a few changed.
 */
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xunit;

namespace FormPlugin_OralHealth.Tests
{
    public class FormPageTests
    {
        /// <summary>
        /// Appended after the token; with no ObjectID the page starts a new form under referral 1.
        /// </summary>
        const string NewForm = "&ParentIDType=Referral&ParentID=1";

        /// <summary>
        /// Uses a scope of its own, so it sees what the page committed; null when no row has that
        /// DocumentID.
        /// </summary>
        static OralHealth Stored(int documentID)
        {
            using (var scope = new UnitOfWorkScope())
            {
                return scope.DbContext.OralHealths.Where(o => o.DocumentID == documentID).SingleOrDefault();
            }
        }

        /// <summary>A new form saved with several fields filled, one list with "Other", and the rest left as they are.</summary>
        static async Task<FormPage> SaveNewForm()
        {
            var form = await FormPage.Open(NewForm);
            // After the button come name, value pairs: checkboxes post "on", a radio group posts
            // its name with the chosen button's ID as value, and fields not listed keep what the
            // page rendered.
            return await form.Click("btnSubmit",
                "txtOccupation", "Teacher", "ddlMaritalStatus", "Married", "HistOfTB", "rbMHHistOfTBYes", "txtMHHistOfTB", "2019",
                "chkMHHTN", "on", "chkMHDiabetic", "on", "chkMHOther", "on", "txtMHOther", "Asthma",
                "TI", "rbTIYes", "txtTIDescribe", "lower molar", "ddlSmokerType", "Pipe", "WP", "rbWPNA");
        }

        [Fact]
        public async Task UnsignedVisitInstallsThePluginAndGoesToSignIn()
        {
            // Install sends no AuthToken, and the client does not follow redirects, so the 302 to
            // sign-in is seen here.
            var response = await Site.Install();
            Assert.Equal(HttpStatusCode.Found, response.StatusCode);
            Assert.EndsWith("/signin.aspx", response.Headers.Location.ToString());

            var saved = await SaveNewForm();
            Assert.Contains("Oral Health Form #" + saved.DocumentID, saved.Html);
        }

        [Fact]
        public async Task NewFormShowsTheDefaultsInTheEditPanel()
        {
            var form = await FormPage.Open(NewForm);
            Assert.True(form.Has("pnlEdit"));
            Assert.False(form.Has("pnlRead"));
            Assert.Contains("Neo Dube (P-1001)", form.Html);
            foreach (var id in new[] { "rbFormTypeNew", "rbSmokerNo", "rbMHHIVPos", "rbMHHistOfTBYes", "rbLesionBeforeNo", "rbTINo", "rbPOPNo" })
            {
                Assert.True(form.Checked(id), id);
            }
            Assert.Equal("Nil", form.Value("ddlConsumeAlcohol"));
            Assert.True(form.Has("btnSubmit") && form.Has("btnCancel"));
            Assert.False(form.Has("btnEdit") || form.Has("btnOpen") || form.Has("btnNavigate"));
        }

        [Fact]
        public async Task SubmitStoresTheFieldsAndShowsThemReadOnly()
        {
            var saved = await SaveNewForm();
            Assert.True(saved.Has("pnlRead"));
            Assert.False(saved.Has("pnlEdit"));
            Assert.Equal("Teacher", saved.Label("lblOccupation"));
            // Label gives "" for a missing span too, so this holds either way.
            Assert.Equal("", saved.Label("lblNumChildren"));
            // Checked items are joined with ", ", and Other carries its text after "Other: ".
            Assert.Equal("HTN, Diabetic, Other: Asthma", saved.Label("lblMedicalHistory"));
            Assert.Equal("Yes: 2019", saved.Label("lblHistoryOfTB"));
            Assert.Equal("Yes: lower molar", saved.Label("lblTeethInvolved"));
            Assert.Equal("N/A", saved.Label("lblWhitePlaques"));
            Assert.Equal("Suspected oral candidiasis", saved.Label("lblProvDiag"));
            Assert.Contains("parent.ObjHandler.open(&#39;Referral&#39;, &#39;1&#39;)", saved.Html);
            // Site.Log returns the whole file, so an audit line from any earlier save also
            // matches.
            Assert.Contains("Audit: Action=Create Source=Form", Site.Log());

            var row = Stored(saved.DocumentID);
            Assert.Equal("Teacher", row.Occupation);
            Assert.Equal("Married", row.MaritalStatus);
            // Nil and New were not in SaveNewForm's list; they are the new form's defaults posted
            // back unchanged.
            Assert.Equal("Nil", row.AlcoholConsumption);
            Assert.Equal("Pipe", row.SmokerType);
            // Unchecked boxes are stored as "", checked ones as their caption, and Other keeps the
            // "Other: " prefix that the edit box drops again.
            Assert.Equal("", row.MedHistNone);
            Assert.Equal("HTN", row.MedHistHTN);
            Assert.Equal("Other: Asthma", row.MedHistOther);
            Assert.Equal("", row.ComplaintOther);
            Assert.Equal("New", row.FormType);
        }

        [Fact]
        public async Task OpenShowsTheSavedFormReadOnly()
        {
            var id = (await SaveNewForm()).DocumentID;
            var form = await FormPage.Open("&ObjectID=" + id);
            Assert.True(form.Has("pnlRead") && form.Has("btnEdit"));
            Assert.Equal("Teacher", form.Label("lblOccupation"));
            Assert.Equal("HTN, Diabetic, Other: Asthma", form.Label("lblMedicalHistory"));
            Assert.Contains("Audit: Action=Open Source=Form", Site.Log());
        }

        [Fact]
        public async Task EditFillsTheInputsAndSaveChangesUpdatesTheRow()
        {
            var id = (await SaveNewForm()).DocumentID;
            var edit = await (await FormPage.Open("&ObjectID=" + id)).Click("btnEdit");
            Assert.True(edit.Has("pnlEdit"));
            Assert.Equal("Teacher", edit.Value("txtOccupation"));
            Assert.Equal("Married", edit.Value("ddlMaritalStatus"));
            Assert.Equal("Pipe", edit.Value("ddlSmokerType"));
            Assert.True(edit.Checked("chkMHHTN") && edit.Checked("chkMHDiabetic") && edit.Checked("chkMHOther"));
            Assert.False(edit.Checked("chkMHNone") || edit.Checked("chkPCOther"));
            Assert.Equal("Asthma", edit.Value("txtMHOther"));
            Assert.Equal("", edit.Value("txtPCOther"));
            Assert.True(edit.Checked("rbTIYes") && edit.Checked("rbWPNA") && edit.Checked("rbMHHistOfTBYes"));

            // Null drops a field from the post, as a browser omits an unchecked box, so Diabetic
            // and Other are cleared; txtMHOther still posts Asthma, yet MedHistOther is stored
            // empty.
            var saved = await edit.Click("btnSubmit", "txtOccupation", "Farmer", "chkMHDiabetic", null, "chkMHOther", null);
            Assert.Equal("Farmer", saved.Label("lblOccupation"));
            Assert.Equal("HTN", saved.Label("lblMedicalHistory"));
            var row = Stored(id);
            Assert.Equal("Farmer", row.Occupation);
            Assert.Equal("", row.MedHistOther);
            Assert.Contains("Audit: Action=Update Source=Form", Site.Log());
        }

        [Fact]
        public async Task CancelClosesANewFormAndReturnsASavedOneToReadMode()
        {
            var closed = await (await FormPage.Open(NewForm)).Click("btnCancel");
            // A new form has no document yet, so Cancel answers with a script that closes it;
            // these quotes are not HTML-encoded.
            Assert.Contains("parent.ObjHandler.formClose('Document', 0, 1)", closed.Html);

            var id = (await SaveNewForm()).DocumentID;
            var edit = await (await FormPage.Open("&ObjectID=" + id)).Click("btnEdit");
            // The changed occupation goes with Cancel and must be dropped, on the page and in the
            // row.
            var read = await edit.Click("btnCancel", "txtOccupation", "Not saved");
            Assert.True(read.Has("pnlRead"));
            Assert.Equal("Teacher", read.Label("lblOccupation"));
            Assert.Equal("Teacher", Stored(id).Occupation);
        }

        [Fact]
        public async Task WebViewHidesTheButtonsAndTheHeader()
        {
            var id = (await SaveNewForm()).DocumentID;
            // With webview=1 the page shows no buttons or header and audits the opening with
            // Source=RESTApi instead of Form.
            var form = await FormPage.Open("&webview=1&ObjectID=" + id);
            Assert.Equal("Teacher", form.Label("lblOccupation"));
            Assert.False(form.Has("btnEdit") || form.Has("btnNavigate") || form.Has("btnOpen"));
            Assert.DoesNotContain("document-header", form.Html);
            Assert.Contains("Audit: Action=Open Source=RESTApi", Site.Log());

            var unsigned = await Site.Http.GetAsync(Site.FormUrl + "OralHealthForm.aspx?webview=1&ObjectID=" + id);
            Assert.Equal(HttpStatusCode.Found, unsigned.StatusCode);
            Assert.EndsWith("/signin.aspx", unsigned.Headers.Location.ToString());
        }
    
        [Fact]
        public void DeleteRemovesTheRowTheDocumentAndItsComments()
        {
            // The host's own context, apart from the plug-in's scope below; Add's return value is
            // used as the added entity.
            var host = new SecondOpinion.UnitOfWorkScope().DbContext;
            var document = host.Add(new SecondOpinion.Document { DocumentID = new System.Random().Next(1000000, int.MaxValue) });
            var comment = host.Add(new SecondOpinion.Comment { Document = document, Body = "Seen" });
            using (var scope = new UnitOfWorkScope())
            {
                scope.DbContext.Add(new OralHealth { DocumentID = document.DocumentID });
                scope.SaveChanges();
            }

            // delete is called in-process on a new OralHealthForm, not through the page, and must
            // also remove the host's document and comment.
            Assert.True(new OralHealthForm().delete(document.DocumentID));
            Assert.Null(Stored(document.DocumentID));
            Assert.DoesNotContain(document, host.Documents);
            Assert.DoesNotContain(comment, host.Comments);
        }
    }
}
