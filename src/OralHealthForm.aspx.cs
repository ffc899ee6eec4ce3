/*
 * Drives a Web Forms page that creates, shows, edits and deletes an oral-health record attached to
 * a document under a referral. The record lives in the plugin's own data context (the unqualified
 * UnitOfWorkScope, whose context has OralHealths) and is linked by DocumentID to a document held
 * in the SecondOpinion context, so most actions open one scope of each kind in turn. LoadControls
 * copies a stored record into both the read-only labels and the edit controls, UpdateControls
 * shows one panel or the other according to InEditMode, and UpdateOralHealth copies the edit
 * controls back into the record on submit. Multi-choice groups are stored one field per option,
 * holding the option's text or an empty string, with each Other option stored as "Other: " plus
 * free text, which checkSelection and getOtherValue take apart again. Opening, creating and
 * updating each write an audit entry through Bus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SecondOpinion;
using MediaFuture.Web.FormInput;

namespace FormPlugin_OralHealth
{
    public partial class OralHealthForm : SOFormBasePage
    {
        /// <summary>
        /// Set only in the signed-in branch of Page_Load and used again in Page_LoadComplete, so it
        /// holds nothing on requests that were redirected to sign-in.
        /// </summary>
        private FormInputManager _FormInputManager;

        /// <summary>
        /// Signed-in requests register scripts, prepare the form input manager and the database
        /// initializer, then let the base page process the request; any other request installs the
        /// plugin records and is sent to the sign-in page.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // A user ID of zero or less is treated as nobody signed in.
            if (CurrentUserID > 0)
            {
                // The version value is appended as a query string, so a new version gives the
                // script a new URL and browsers fetch it again instead of reusing a cached copy.
                ScriptManager1.Scripts.Add(new ScriptReference(ResolveUrl("~/scripts/common.js?v=" + Version)));
                ScriptManager1.Scripts.Add(new ScriptReference(ResolveUrl("~/scripts/soform.js?v=" + Version)));

                // Must be created before Page_LoadComplete, which calls
                // AddAndRegisterFormInputControls on this instance.
                _FormInputManager = FormInputManager.InitInstance(this);

                // The initializer is registered before ProcessRequest so it is in place before any
                // handler below opens the plugin context.
                setDBInitializer();    
                ProcessRequest();

                // Called for its side effect of hiding the navigation buttons and document header
                // when the page is shown inside a web view; the returned flag is not used here.
                isWebView();

            }
            else
            {
                // Makes sure the assembly, document type and specialty rows exist; each part
                // checks for an existing row first, so running it on every signed-out request adds
                // nothing after the first time.
                installPlugin();
                // Response.Redirect with only a URL ends the response, so later page events,
                // including Page_LoadComplete, do not run for this request.
                Page.Response.Redirect(Page.ResolveUrl("~/signin.aspx"));
            }
        }

        /// <summary>
        /// Returns true when the request carries a "webview" parameter, with any value, and in that
        /// case hides the edit, navigate and open buttons and the document header. OpenObject also
        /// uses the flag to tag the audit source.
        /// </summary>
        private bool isWebView()
        {
            if (Request["webview"] != null)
            {
                btnEdit.Visible = false;
                btnNavigate.Visible = false;
                btnOpen.Visible = false;
                ViewDocumentHeader.Visible = false;

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Removes the oral-health record for the given document ID, then the document itself and
        /// its comments, returning true only if the document was found. The two removals are saved
        /// in separate scopes, so the oral-health removal is already committed before the document
        /// is looked up; a missing document still leaves that first step applied and returns false.
        /// </summary>
        public bool delete(int id)
        {
            using (var oDataContextScope = new UnitOfWorkScope())
            {
                // SingleOrDefault throws if more than one oral-health row has this DocumentID.
                var o = oDataContextScope.DbContext.OralHealths.Where(r => r.DocumentID == id).SingleOrDefault();
                oDataContextScope.DbContext.Remove(o);
                oDataContextScope.SaveChanges();
            }

            // Documents and their comments are kept in the SecondOpinion context, not in the
            // plugin context used just above.
            using (var oDataContextScope = new SecondOpinion.UnitOfWorkScope())
            {
                var documentToDelete = oDataContextScope.DbContext.Documents.Where(d => d.DocumentID == id).FirstOrDefault();
                if (documentToDelete != null)
                {
                    // The comments are copied into a list first so that removing them does not
                    // change the collection being enumerated.
                    var commentsToDelete = documentToDelete.Comments.ToList();
                    foreach (var c in commentsToDelete)
                    {
                        oDataContextScope.DbContext.Remove(c);
                    }
                    // Comments are removed before the document, and everything is saved in one
                    // SaveChanges call.
                    oDataContextScope.DbContext.Remove(documentToDelete);
                    oDataContextScope.SaveChanges();
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Registers the form input controls once the load phase is over, before the base class
        /// handles its own load-complete work.
        /// </summary>
        protected override void Page_LoadComplete(object sender, EventArgs e)
        {
            _FormInputManager.AddAndRegisterFormInputControls();
            base.Page_LoadComplete(sender, e);
        }

        /// <summary>
        /// Prepares a blank form for a new document under the given parent: the base class starts
        /// the document, the header shows the referral's patient, the page switches to the matching
        /// panel and the defaults are applied.
        /// </summary>
        protected override void CreateObject(IDType parentIDType, int parentID)
        {
            using (var oDataContextScope = new SecondOpinion.UnitOfWorkScope())
            {
                // Nothing is saved here; the document row is created only when the form is
                // submitted, and until then DocumentID stays at zero or below, which is what
                // btnSubmit_Click and btnCancel_Click test.
                StartNewDocument(parentIDType, parentID);
                
                ViewDocumentHeader.LoadPatient(Referral.Patient);
                UpdateControls();
                // No stored referral ID is available yet to build the open and navigate scripts,
                // so both buttons are hidden.
                btnOpen.Visible = false;
                btnNavigate.Visible = false;

                // Applied after UpdateControls so a new form opens with these choices already
                // selected.
                setDefaults();
            }
        }

        /// <summary>
        /// Presets a new form: form type New, alcohol Nil, not a smoker, and the HIV, TB, lesion,
        /// teeth and pain-on-palpation radios each set to one choice. LoadControls does not run for
        /// a new form, so these are the values a user sees first.
        /// </summary>
        protected void setDefaults()
        {
            rbFormTypeNew.Checked = true;
            // Selects the item whose text is "Nil"; if no item has that text, FindByText returns
            // null and IndexOf gives -1, which clears the selection.
            ddlConsumeAlcohol.SelectedIndex = ddlConsumeAlcohol.Items.IndexOf(ddlConsumeAlcohol.Items.FindByText("Nil"));
            rbSmokerNo.Checked = true;
            rbMHHIVPos.Checked = true;
            rbMHHistOfTBYes.Checked = true;
            rbLesionBeforeNo.Checked = true;
            rbTINo.Checked = true;
            rbPOPNo.Checked = true;
        }

        /// <summary>
        /// Opens a saved document: loads the header, reads the document's patient, site and
        /// referral details, fetches the linked oral-health record and the referral's text, writes
        /// an "Open" audit entry and fills the controls.
        /// </summary>
        protected override void OpenObject(int objectID)
        {
            int siteID;
            string siteName;
            string patientVisibleId;
            string secondaryId;

            Document document = null;
            string referralID = "";

            using (var oDataContextScope = new SecondOpinion.UnitOfWorkScope())
            {
                // The base class loads the document first; DocumentID is read from it just below.
                LoadExistingDocument(objectID);

                ViewDocumentHeader.LoadDocument(DocumentID);
                // Loads every document and filters in memory; the patient, site and referral
                // values are copied into locals inside the scope because the audit entry and
                // LoadControls run after the scope is closed.
                document = oDataContextScope.DbContext.Documents.ToList().Where(d => d.DocumentID == DocumentID).FirstOrDefault();
                DocumentID = document.DocumentID;
                referralID = document.Referral.ReferralID.ToString();

                siteID = document.Patient.Site.SiteID;
                siteName = document.Patient.Site.Name;
                PatientID = document.Patient.PatientID;
                patientVisibleId = document.Patient.VisibleID;
                ReferralID = document.Referral.ReferralID;
                secondaryId = document.Referral.SecondaryID;
            }

            // The oral-health record comes from the plugin context and is matched only by
            // DocumentID. LoadControls and the audit entry below both need it to be non-null.
            OralHealth oralHealth;
            using (var oDataContextScope = new UnitOfWorkScope())
            {
                oralHealth = oDataContextScope.DbContext.OralHealths.ToList().Where(o => o.DocumentID == DocumentID).FirstOrDefault();
            }

            // The provisional diagnosis shown on the form is the referral's Body. It stays empty
            // when the referral ID text is empty, does not parse to a positive number, or names no
            // referral; for example "0" or "abc" both leave it as "". The same lookup appears in
            // btnEdit_Click, btnCancel_Click and btnSubmit_Click.
            string provDiag = "";
            using (var oDataContextScope = new SecondOpinion.UnitOfWorkScope())
            {
                if (!string.IsNullOrEmpty(referralID))
                {
                    var intreferralID = 0;
                    Int32.TryParse(referralID, out intreferralID);
                    if (intreferralID > 0)
                    {
                        var referral = oDataContextScope.DbContext.Referrals.ToList().Where(r => r.ReferralID == intreferralID).FirstOrDefault();
                        if (referral != null)
                        {
                            provDiag = referral.Body;
                        }
                    }
                }
            }

            // The audit source is "RESTApi" when the request has a webview parameter and "Form"
            // otherwise, and the object ID is the oral-health record's own ID rather than the
            // document ID.
            Bus.AuditEntry(new AuditParams
            {
                Action = "Open"
              ,
                Source = isWebView() ? "RESTApi" : "Form"
              ,
                CUID = CurrentUserID
              ,
                CUUsername = CurrentUser.UserName
              ,
                SiteID = siteID
              ,
                SiteName = siteName
              ,
                PatientID = this.PatientID
              ,
                PatientVisibleID = patientVisibleId
              ,
                ReferralID = this.ReferralID
              ,
                ReferralVisibleID = secondaryId
              ,
                ObjectType = "Plugin"
              ,
                ObjectID = oralHealth.OralHealthID
              ,
                ObjectAddtnl = "FormPlugin_OralHealth"
              ,
            });

            // Fills both the read labels and the edit controls; UpdateControls then decides which
            // panel is visible.
            LoadControls(oralHealth, referralID, provDiag);
            UpdateControls();
        }

        /// <summary>
        /// Shows the edit panel with submit and cancel when InEditMode is true, otherwise the read
        /// panel with the edit button. It controls only these buttons and panels, so open and
        /// navigate are set elsewhere.
        /// </summary>
        private void UpdateControls()
        {
            btnSubmit.Visible = InEditMode;

            if (InEditMode)
            {
                btnEdit.Visible = false;
            }
            else
            {
                btnEdit.Visible = true;
            }

            btnCancel.Visible = InEditMode;

            pnlRead.Visible = !InEditMode;
            pnlEdit.Visible = InEditMode;
        }

        /// <summary>
        /// Registers OralHealthDbInitializer through Database.SetInitializer, which sets the
        /// initializer for its context type process-wide; Page_Load calls this on every signed-in
        /// request before any data is read.
        /// </summary>
        public void setDBInitializer()
        {
            using (var oDataContextScope = new UnitOfWorkScope())
            {
                System.Data.Entity.Database.SetInitializer(new OralHealthDbInitializer());
            }
        }

        /// <summary>
        /// Seeds the rows that make this form known to the host: a PAssembly keyed by namespace, a
        /// DocumentType keyed by a fixed GUID, and an "Oral Health" specialty. Each part is skipped
        /// when its row already exists, so repeated calls add no duplicates.
        /// </summary>
        public void installPlugin()
        {
            // btnSubmit_Click passes the same GUID string to CreateDocument, so new documents are
            // tied to the document type created here; the two literals must stay identical.
            string PluginGUID = "3853ec05-557d-4d69-9609-d6e1f5db4a03";
            using (var oDataContextScope = new SecondOpinion.UnitOfWorkScope())
            {
                PAssembly oPAssembly = null;
                // When the assembly already exists, oPAssembly stays null and the document type
                // step below looks the existing row up instead.
                if (!oDataContextScope.DbContext.PAssemblys.Any(p => p.Namespece == "FormPlugin_OralHealth"))
                {
                    oPAssembly = new PAssembly();
                    oPAssembly.DLL = "FormPlugin-OralHealth.dll";
                    oPAssembly.Namespece = "FormPlugin_OralHealth";
                    oPAssembly.DbContextClass = "fpOralHealthDbContext";
                    oPAssembly.FormClass = "OralHealthForm";
                    // Records that the plugin's OralHealth.DocumentID refers to
                    // Document.DocumentID, the same key that delete, OpenObject and the click
                    // handlers match on.
                    oPAssembly.Relationships.Add(
                        new PRelationship { Table1 = "Document", Table1Field = "DocumentID", Table2 = "OralHealth", Table2Field = "DocumentID" });
                    oDataContextScope.DbContext.Add(oPAssembly);
                    oDataContextScope.SaveChanges();
                }

                // Loads all document types and filters in memory by GUID; any match means the
                // type, and whatever followed its creation, is already set up.
                var dt = oDataContextScope.DbContext.DocumentTypes.ToList().Where(u => u.GUID == PluginGUID).ToList();
                if (!(dt.Count > 0))
                {
                    DocumentType oDocumentType = new DocumentType();
                    oDocumentType.CreatedDt = oDocumentType.UpdatedDt = DateTime.Now;
                    oDocumentType.isPlugin = true;
                    oDocumentType.Name = "Oral Health Form";
                    oDocumentType.GUID = PluginGUID;
                    oDocumentType.ViewPageName = "Plugins/OralHealth/OralHealthForm.aspx";
                    oDocumentType.LargeIcon = "OralHealth-128.png";
                    oDocumentType.ParentIDType = "Referral";
                    // Uses the assembly just created when there is one, otherwise the stored one;
                    // First throws if neither exists.
                    oDocumentType.PAssembly = oPAssembly ?? oDataContextScope.DbContext.PAssemblys.First(p => p.Namespece == "FormPlugin_OralHealth");
                    oDataContextScope.DbContext.Add(oDocumentType);
                    oDataContextScope.SaveChanges();

                    // The specialty is checked only when the document type was just created.
                    // SingleOrDefault throws if more than one specialty has this name.
                    Specialty specialty = oDataContextScope.DbContext.Specialties.ToList().SingleOrDefault(s => s.Name == "Oral Health");
                    if (specialty == null)
                    {
                        Specialty o = new Specialty();
                        o.CreatedDt = o.UpdatedDt = DateTime.Now;
                        o.Name = "Oral Health";
                        oDataContextScope.DbContext.Add(o);
                        oDataContextScope.SaveChanges();
                    }
                }
            }
        }

        /// <summary>
        /// Switches a saved document into edit mode and reloads its stored values, so the edit
        /// controls start from the database and not from whatever the page held before.
        /// </summary>
        protected void btnEdit_Click(object sender, EventArgs e)
        {
            OralHealth oralHealth;
            string referralID = "";

            // Set before UpdateControls runs at the end, which then shows the edit panel, submit
            // and cancel.
            InEditMode = true;
            using (var oDataContextScope = new SecondOpinion.UnitOfWorkScope())
            {
                var document = oDataContextScope.DbContext.Documents.ToList().Where(d => d.DocumentID == DocumentID).FirstOrDefault();
                referralID = document.Referral.ReferralID.ToString();
            }
            // The record is read from the plugin context by DocumentID, which was set when the
            // document was opened or saved.
            using (var oDataContextScope = new UnitOfWorkScope())
            {
                oralHealth = oDataContextScope.DbContext.OralHealths.ToList().Where(o => o.DocumentID == DocumentID).FirstOrDefault();
            }

            string provDiag = "";
            using (var oDataContextScope = new SecondOpinion.UnitOfWorkScope())
            {
                if (!string.IsNullOrEmpty(referralID))
                {
                    var intreferralID = 0;
                    Int32.TryParse(referralID, out intreferralID);
                    if (intreferralID > 0)
                    {
                        var referral = oDataContextScope.DbContext.Referrals.ToList().Where(r => r.ReferralID == intreferralID).FirstOrDefault();
                        if (referral != null)
                        {
                            provDiag = referral.Body;
                        }
                    }
                }
            }

            // LoadControls needs a non-null record; it also shows and rewires the open and
            // navigate buttons for the referral.
            LoadControls(oralHealth, referralID, provDiag);
            UpdateControls();
        }

        /// <summary>
        /// Leaves edit mode. A form that was never saved is closed through the base class; a saved
        /// one is reloaded from the database, discarding any unsaved changes.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            OralHealth oralHealth;
            string referralID = "";

            InEditMode = false;
            // Zero or below means no document row exists yet, so there is nothing to reload.
            if (DocumentID <= 0)
            {
                RaiseFormCloseForDocument();
            }
            else
            {
                // Same reload sequence as btnEdit_Click: referral ID from the document, record
                // from the plugin context, then the provisional diagnosis.
                using (var oDataContextScope = new SecondOpinion.UnitOfWorkScope())
                {
                    var document = oDataContextScope.DbContext.Documents.ToList().Where(d => d.DocumentID == DocumentID).FirstOrDefault();
                    referralID = document.Referral.ReferralID.ToString();
                }

                using (var oDataContextScope = new UnitOfWorkScope())
                {
                    oralHealth = oDataContextScope.DbContext.OralHealths.ToList().Where(o => o.DocumentID == DocumentID).FirstOrDefault();
                }


                string provDiag = "";
                using (var oDataContextScope = new SecondOpinion.UnitOfWorkScope())
                {
                    if (!string.IsNullOrEmpty(referralID))
                    {
                        var intreferralID = 0;
                        Int32.TryParse(referralID, out intreferralID);
                        if (intreferralID > 0)
                        {
                            var referral = oDataContextScope.DbContext.Referrals.ToList().Where(r => r.ReferralID == intreferralID).FirstOrDefault();
                            if (referral != null)
                            {
                                provDiag = referral.Body;
                            }
                        }
                    }
                }

                // Overwrites the edit controls with the stored values, so reopening edit mode
                // later starts from saved data.
                LoadControls(oralHealth, referralID, provDiag);
            }
            // Runs on both paths; when the form is being closed it still switches the panels to
            // read mode.
            UpdateControls();
        }

        /// <summary>
        /// Saves the form. A new form first creates and saves its document to obtain a DocumentID,
        /// then creates the oral-health record; an existing one updates the document's timestamp
        /// and the record. Either way an audit entry is written, the page leaves edit mode, reloads
        /// the controls from the saved record and tells the host the document changed.
        /// </summary>
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            int siteID;
            string siteName;
            string patientVisibleId;
            string secondaryId;

            // DocumentID is zero or below only while the form was started by CreateObject and has
            // not been saved.
            bool newDocument = DocumentID <= 0;
            OralHealth oralHealth = null;
            Document document = null;
            string referralID = "";

            if (newDocument)
            {
                using (var oDataContextScope = new SecondOpinion.UnitOfWorkScope())
                {
                    // The GUID must equal the one installPlugin gives the oral-health document
                    // type.
                    document = CreateDocument(oDataContextScope, "3853ec05-557d-4d69-9609-d6e1f5db4a03");
                    document.CreatedDt = document.UpdatedDt = DateTime.Now;
                    // Saving here assigns the document's ID, which is then copied to DocumentID
                    // and used as the foreign key of the new oral-health record.
                    oDataContextScope.SaveChanges();

                    DocumentID = document.DocumentID;
                    referralID = document.Referral.ReferralID.ToString();
                    ViewDocumentHeader.LoadDocument(DocumentID);

                    siteID = document.Patient.Site.SiteID;
                    siteName = document.Patient.Site.Name;
                    PatientID = document.Patient.PatientID;
                    patientVisibleId = document.Patient.VisibleID;
                    ReferralID = document.Referral.ReferralID;
                    secondaryId = document.Referral.SecondaryID;
                }

                // The record is saved in a separate plugin scope after the document has already
                // been saved, so the two inserts are committed by separate SaveChanges calls.
                using (var oDataContextScope = new UnitOfWorkScope())
                {
                    // UpdateOralHealth reads only document.DocumentID from the document, so using
                    // it after its scope has closed needs no further loading.
                    oralHealth = oDataContextScope.DbContext.Create<OralHealth>();
                    UpdateOralHealth(oralHealth, document);
                    oDataContextScope.DbContext.Add(oralHealth);
                    oDataContextScope.SaveChanges();
                }

                // The object ID is read after SaveChanges, once the new record has its ID.
                Bus.AuditEntry(new AuditParams
                {
                    Action = "Create"
                  ,
                    Source = "Form"
                  ,
                    CUID = CurrentUserID
                  ,
                    CUUsername = CurrentUser.UserName
                  ,
                    SiteID = siteID
                  ,
                    SiteName = siteName
                  ,
                    PatientID = this.PatientID
                  ,
                    PatientVisibleID = patientVisibleId
                  ,
                    ReferralID = this.ReferralID
                  ,
                    ReferralVisibleID = secondaryId
                  ,
                    ObjectType = "Plugin"
                  ,
                    ObjectID = oralHealth.OralHealthID
                  ,
                    ObjectAddtnl = "FormPlugin_OralHealth"
                  ,
                });
            }
            else
            {
                // Existing documents are reloaded by DocumentID and only their UpdatedDt changes;
                // the form's content lives entirely in the oral-health record.
                using (var oDataContextScope = new SecondOpinion.UnitOfWorkScope())
                {
                    document = oDataContextScope.DbContext.Documents.ToList().Where(d => d.DocumentID == DocumentID).FirstOrDefault();
                    DocumentID = document.DocumentID;
                    referralID = document.Referral.ReferralID.ToString();
                    // CreatedDt is left as it was, so the document shows when it was first saved
                    // and when it last changed.
                    document.UpdatedDt = DateTime.Now;
                    oDataContextScope.SaveChanges();
                    ViewDocumentHeader.LoadDocument(DocumentID);

                    siteID = document.Patient.Site.SiteID;
                    siteName = document.Patient.Site.Name;
                    PatientID = document.Patient.PatientID;
                    patientVisibleId = document.Patient.VisibleID;
                    ReferralID = document.Referral.ReferralID;
                    secondaryId = document.Referral.SecondaryID;
                }
                // The record is fetched and changed inside the same scope so that SaveChanges
                // writes the new control values.
                using (var oDataContextScope = new UnitOfWorkScope())
                {
                    oralHealth = oDataContextScope.DbContext.OralHealths.ToList().Where(o => o.DocumentID == DocumentID).FirstOrDefault();
                    DocumentID = oralHealth.DocumentID;
                    // Every field is rewritten from the current control values; radio pairs with
                    // neither choice checked keep their stored value.
                    UpdateOralHealth(oralHealth, document);
                    oDataContextScope.SaveChanges();
                }

                // Same audit shape as the create path, with Action "Update".
                Bus.AuditEntry(new AuditParams
                {
                    Action = "Update"
                  ,
                    Source = "Form"
                  ,
                    CUID = CurrentUserID
                  ,
                    CUUsername = CurrentUser.UserName
                  ,
                    SiteID = siteID
                  ,
                    SiteName = siteName
                  ,
                    PatientID = this.PatientID
                  ,
                    PatientVisibleID = patientVisibleId
                  ,
                    ReferralID = this.ReferralID
                  ,
                    ReferralVisibleID = secondaryId
                  ,
                    ObjectType = "Plugin"
                  ,
                    ObjectID = oralHealth.OralHealthID
                  ,
                    ObjectAddtnl = "FormPlugin_OralHealth"
                  ,
                });
            }

            // Cleared before LoadControls and UpdateControls so the page returns to the read panel
            // showing what was just saved.
            InEditMode = false;

            // Recomputed after the save so the provisional diagnosis label reflects the referral's
            // current Body.
            string provDiag = "";
            using (var oDataContextScope = new SecondOpinion.UnitOfWorkScope())
            {
                if (!string.IsNullOrEmpty(referralID))
                {
                    var intreferralID = 0;
                    Int32.TryParse(referralID, out intreferralID);
                    if (intreferralID > 0)
                    {
                        var referral = oDataContextScope.DbContext.Referrals.ToList().Where(r => r.ReferralID == intreferralID).FirstOrDefault();
                        if (referral != null)
                        {
                            provDiag = referral.Body;
                        }
                    }
                }
            }

            // Reloading from the saved record, rather than leaving the posted values in place,
            // makes the labels show exactly what was stored, including the "Other: " formatting.
            LoadControls(oralHealth, referralID, provDiag);
            UpdateControls();
            // Raised last, after the controls show the saved state.
            RaiseFormChangedForDocument();
        }

        /// <summary>
        /// Copies one stored record into the page. Each value goes to a read-only label,
        /// HTML-encoded because a Label writes its Text into the page as markup, and to the
        /// matching edit control, so either panel can be shown afterwards. The record must not be
        /// null. referralID decides whether the open and navigate buttons are shown and what they
        /// call, and provDiag fills the provisional diagnosis label.
        /// </summary>
        private void LoadControls(
            OralHealth oralHealth
          , string referralID
          , string provDiag
          )
        {
            // Radio buttons are matched by comparing their Text with the stored string, which is
            // the button's Text saved by UpdateOralHealth; a stored value matching neither leaves
            // both radios as they were.
            lblFormType.Text = HttpUtility.HtmlEncode(oralHealth.FormType);
            if (rbFormTypeNew.Text == oralHealth.FormType)
            {
                rbFormTypeNew.Checked = true;
            }
            if (rbFormTypeFollowUp.Text == oralHealth.FormType)
            {
                rbFormTypeFollowUp.Checked = true;
            }

            txtOccupation.Text = oralHealth.Occupation;
            lblOccupation.Text = HttpUtility.HtmlEncode(oralHealth.Occupation);
            lblMaritalStatus.Text = HttpUtility.HtmlEncode(oralHealth.MaritalStatus);
            // The selection changes only when an item with this text exists; otherwise the list
            // keeps its current selection.
            if (ddlMaritalStatus.Items.FindByText(oralHealth.MaritalStatus) != null)
            {
                ddlMaritalStatus.SelectedIndex = ddlMaritalStatus.Items.IndexOf(ddlMaritalStatus.Items.FindByValue(oralHealth.MaritalStatus));
            }            
            txtNumChildren.Text = oralHealth.ChildrenCount;
            lblNumChildren.Text = HttpUtility.HtmlEncode(oralHealth.ChildrenCount);
            lblConsumeAlcohol.Text = HttpUtility.HtmlEncode(oralHealth.AlcoholConsumption);
            if (ddlConsumeAlcohol.Items.FindByText(oralHealth.AlcoholConsumption) != null)
            {
                ddlConsumeAlcohol.SelectedIndex = ddlConsumeAlcohol.Items.IndexOf(ddlConsumeAlcohol.Items.FindByValue(oralHealth.AlcoholConsumption));
            }
            lblSmoker.Text = HttpUtility.HtmlEncode(oralHealth.Smoker);
            if (rbSmokerYes.Text == oralHealth.Smoker)
            {
                rbSmokerYes.Checked = true;
            }
            if (rbSmokerNo.Text == oralHealth.Smoker)
            {
                rbSmokerNo.Checked = true;
            }
            lblSmokerType.Text = HttpUtility.HtmlEncode(oralHealth.SmokerType);
            // A stored value not among the list's items is appended as a new item, so an older or
            // unexpected value can still be selected and is saved again unchanged.
            if (ddlSmokerType.Items.FindByValue(oralHealth.SmokerType) == null)
            {
                ddlSmokerType.Items.Add(oralHealth.SmokerType);
            }
            ddlSmokerType.SelectedIndex = ddlSmokerType.Items.IndexOf(ddlSmokerType.Items.FindByValue(oralHealth.SmokerType));
            lblSmokerDuration.Text = HttpUtility.HtmlEncode(oralHealth.SmokerDuration);
            if (ddlSmokerDuration.Items.FindByValue(oralHealth.SmokerDuration) == null)
            {
                ddlSmokerDuration.Items.Add(oralHealth.SmokerDuration);
            }
            ddlSmokerDuration.SelectedIndex = ddlSmokerDuration.Items.IndexOf(ddlSmokerDuration.Items.FindByValue(oralHealth.SmokerDuration));
            lblHIVStatus.Text = HttpUtility.HtmlEncode(oralHealth.HIVStatus);
            // The three HIV tests are independent ifs, each clearing the other two radios; if the
            // stored text matches none, the radios keep their previous state, such as the Positive
            // default from setDefaults.
            if (rbMHHIVPos.Text == oralHealth.HIVStatus)
            {
                rbMHHIVNeg.Checked = false;
                rbMHHIVUnk.Checked = false;
                rbMHHIVPos.Checked = true;
            }
            if (rbMHHIVNeg.Text == oralHealth.HIVStatus)
            {
                rbMHHIVPos.Checked = false;
                rbMHHIVUnk.Checked = false;
                rbMHHIVNeg.Checked = true;
            }
            if (rbMHHIVUnk.Text == oralHealth.HIVStatus)
            {
                rbMHHIVNeg.Checked = false;
                rbMHHIVPos.Checked = false;
                rbMHHIVUnk.Checked = true;
            }
            // A stored value matching neither the Yes nor the No button leaves both HAART radios
            // unchanged.
            lblOnHAART.Text = HttpUtility.HtmlEncode(oralHealth.OnHaart);
            if (rbMHHIVHAARTYes.Text == oralHealth.OnHaart)
            {
                rbMHHIVHAARTNo.Checked = false;
                rbMHHIVHAARTYes.Checked = true;
            }
            if (rbMHHIVHAARTNo.Text == oralHealth.OnHaart)
            {
                rbMHHIVHAARTYes.Checked = false;
                rbMHHIVHAARTNo.Checked = true;
            }
            lblHistoryOfTB.Text = HttpUtility.HtmlEncode(oralHealth.HistoryOfTB);
            // The label reads, for example, "Yes: <details>" when the stored answer is yes in any
            // letter case; any other answer is shown alone without the details.
            if (lblHistoryOfTB.Text.ToLower() == "yes")
            {
                lblHistoryOfTB.Text = lblHistoryOfTB.Text + ": " + HttpUtility.HtmlEncode(oralHealth.ifHistoryOfTB);
            }
            // Unlike HIV, this pair falls back to No for any stored value other than the Yes
            // button's text, including an empty one.
            if (rbMHHistOfTBYes.Text == oralHealth.HistoryOfTB)
            {
                rbMHHistOfTBNo.Checked = false;
                rbMHHistOfTBYes.Checked = true;
            }
            else
            {
                rbMHHistOfTBYes.Checked = false;
                rbMHHistOfTBNo.Checked = true;
            }
            txtMHHistOfTB.Text = oralHealth.ifHistoryOfTB;
            // The label joins the non-empty option fields with ", "; an Other entry appears with
            // its "Other: " prefix, such as "Diabetic, Other: asthma".
            lblMedicalHistory.Text = HttpUtility.HtmlEncode(checkedToString(new string[]
            {
                  oralHealth.MedHistNone, oralHealth.MedHistHTN, oralHealth.MedHistHeartAttackSurgery, oralHealth.MedHistDiabetic
                , oralHealth.MedHistHeartMurmur, oralHealth.MedHistCancer, oralHealth.MedHistHepatitis, oralHealth.MedHistRenalDisease
                , oralHealth.MedHistOther
            }));
            // Each checkbox is ticked from its own stored field; the Other checkbox is ticked
            // whenever its field is non-empty, and its free text is recovered separately.
            checkSelection(chkMHNone, oralHealth.MedHistNone);
            checkSelection(chkMHHTN, oralHealth.MedHistHTN);
            checkSelection(chkMHHeartAttack, oralHealth.MedHistHeartAttackSurgery);
            checkSelection(chkMHDiabetic, oralHealth.MedHistDiabetic);
            checkSelection(chkMHHeartMurmur, oralHealth.MedHistHeartMurmur);
            checkSelection(chkMHCancer, oralHealth.MedHistCancer);
            checkSelection(chkMHHepatitis, oralHealth.MedHistHepatitis);
            checkSelection(chkMHRenalDisease, oralHealth.MedHistRenalDisease);
            checkSelection(chkMHOther, oralHealth.MedHistOther);
            // Strips the "Other: " prefix, so "Other: asthma" puts "asthma" back in the text box.
            txtMHOther.Text = getOtherValue(oralHealth.MedHistOther);
            txtMHMedList.Text = oralHealth.MedHistMeds;
            lblListofMeds.Text = HttpUtility.HtmlEncode(oralHealth.MedHistMeds);
            txtAllergies.Text = oralHealth.MedHistAllergies;
            lblAllergies.Text = HttpUtility.HtmlEncode(oralHealth.MedHistAllergies);
            lblPresentingComplaints.Text = HttpUtility.HtmlEncode(checkedToString(new string[]
            {
                  oralHealth.ComplaintPain, oralHealth.ComplaintSwelling, oralHealth.ComplaintGrowth, oralHealth.ComplaintBleeding
                , oralHealth.ComplaintPus, oralHealth.ComplaintPaesthesia, oralHealth.ComplaintItching, oralHealth.ComplaintBurning
                , oralHealth.ComplaintOther
            }));
            checkSelection(chkPCPain, oralHealth.ComplaintPain);
            checkSelection(chkPCSwelling, oralHealth.ComplaintSwelling);
            checkSelection(chkPCGrowth, oralHealth.ComplaintGrowth);
            checkSelection(chkPCBleeding, oralHealth.ComplaintBleeding);
            checkSelection(chkPCPus, oralHealth.ComplaintPus);
            checkSelection(chkPCParesthesia, oralHealth.ComplaintPaesthesia);
            checkSelection(chkPCItching, oralHealth.ComplaintItching);
            checkSelection(chkPCBurning, oralHealth.ComplaintBurning);
            checkSelection(chkPCOther, oralHealth.ComplaintOther);
            txtPCOther.Text = getOtherValue(oralHealth.ComplaintOther);
            txtComplaintDuration.Text = oralHealth.ComplaintDuration;
            lblComplaintDuration.Text = HttpUtility.HtmlEncode(oralHealth.ComplaintDuration);
            lblHadLesionBefore.Text = HttpUtility.HtmlEncode(oralHealth.HadLesionBefore);
            // Falls back to No for any value other than the Yes button's text.
            if (rbLesionBeforeYes.Text == oralHealth.HadLesionBefore)
            {
                rbLesionBeforeNo.Checked = false;
                rbLesionBeforeYes.Checked = true;
            }
            else
            {
                rbLesionBeforeYes.Checked = false;
                rbLesionBeforeNo.Checked = true;
            }
            lblNatureOfPain.Text = HttpUtility.HtmlEncode(checkedToString(new string[]
            {
                  oralHealth.PainNatureNone, oralHealth.PainNatureSharpStabbing, oralHealth.PainNatureDullAche, oralHealth.PainNatureContinuous
                , oralHealth.PainNatureIntermittent, oralHealth.PainNatureMild, oralHealth.PainNatureModerate, oralHealth.PainNatureSevere
                , oralHealth.PainNatureOther
            }));
            checkSelection(chkNOPNone, oralHealth.PainNatureNone);
            checkSelection(chkNOPSharp, oralHealth.PainNatureSharpStabbing);
            checkSelection(chkNOPDull, oralHealth.PainNatureDullAche);
            checkSelection(chkNOPContinuous, oralHealth.PainNatureContinuous);
            checkSelection(chkNOPIntermittent, oralHealth.PainNatureIntermittent);
            checkSelection(chkNOPMild, oralHealth.PainNatureMild);
            checkSelection(chkNOPModerate, oralHealth.PainNatureModerate);
            checkSelection(chkNOPSevereDisturbsSleep, oralHealth.PainNatureSevere);
            checkSelection(chkNOPOther, oralHealth.PainNatureOther);
            txtNOPOther.Text = getOtherValue(oralHealth.PainNatureOther);
            lblPrevTreatment.Text = HttpUtility.HtmlEncode(checkedToString(new string[]
            {
                  oralHealth.PrevTreatmentNone, oralHealth.PrevTreatmentAntibiotics, oralHealth.PrevTreatmentAnalgesics, oralHealth.PrevTreatmentAntifungal
                , oralHealth.PrevTreatmentOther
            }));
            checkSelection(chkPTNone, oralHealth.PrevTreatmentNone);
            checkSelection(chkPTAntibiotics, oralHealth.PrevTreatmentAntibiotics);
            checkSelection(chkPTAnalgesics, oralHealth.PrevTreatmentAnalgesics);
            checkSelection(chkPTAntifungal, oralHealth.PrevTreatmentAntifungal);
            checkSelection(chkPTOther, oralHealth.PrevTreatmentOther);
            txtPTOther.Text = getOtherValue(oralHealth.PrevTreatmentOther);
            lblEffectsOfMedsOnLesion.Text = HttpUtility.HtmlEncode(checkedToString(new string[]
            {
                  oralHealth.MedEffectsBetter, oralHealth.MedEffectsWorse, oralHealth.MedEffectsNoChange, oralHealth.MedEffectsNoMeds
                , oralHealth.MedEffectsOther
            }));
            checkSelection(chkEOMOLBetter, oralHealth.MedEffectsBetter);
            checkSelection(chkEOMOLWorse, oralHealth.MedEffectsWorse);
            checkSelection(chkEOMOLNoChange, oralHealth.MedEffectsNoChange);
            checkSelection(chkEOMOLNoMedications, oralHealth.MedEffectsNoMeds);
            checkSelection(chkEOMOLOther, oralHealth.MedEffectsOther);
            txtEOMOLOther.Text = getOtherValue(oralHealth.MedEffectsOther);
            txtFMH.Text = oralHealth.FamMedHistory;
            lblFamMedHist.Text = HttpUtility.HtmlEncode(oralHealth.FamMedHistory);
            txtLocations.Text = oralHealth.LesionDesc1;
            lblLesionDesc1.Text = HttpUtility.HtmlEncode(oralHealth.LesionDesc1);
            lblTeethInvolved.Text = HttpUtility.HtmlEncode(oralHealth.TeethInvolved);
            if (lblTeethInvolved.Text.ToLower() == "yes")
            {
                lblTeethInvolved.Text = lblTeethInvolved.Text + ": " + HttpUtility.HtmlEncode(oralHealth.TeethInvolvedDesc);
            }
            if (rbTIYes.Text == oralHealth.TeethInvolved)
            {
                rbTINo.Checked = false;
                rbTIYes.Checked = true;
            }
            else
            {
                rbTIYes.Checked = false;
                rbTINo.Checked = true;
            }
            txtTIDescribe.Text = oralHealth.TeethInvolvedDesc;
            lblNatureOfLesion.Text = HttpUtility.HtmlEncode(checkedToString(new string[]
            {
                  oralHealth.LesionNatureNone, oralHealth.LesionNatureUlcer, oralHealth.LesionNatureNodule, oralHealth.LesionNaturePedunculated
                , oralHealth.LesionNatureRaised, oralHealth.LesionNatureFlat, oralHealth.LesionNaturePlaques, oralHealth.LesionNatureStriations
                , oralHealth.LesionNatureOther
            }));
            checkSelection(chkNOLNone, oralHealth.LesionNatureNone);
            checkSelection(chkNOLUlcer, oralHealth.LesionNatureUlcer);
            checkSelection(chkNOLNodule, oralHealth.LesionNatureNodule);
            checkSelection(chkNOLPedunculated, oralHealth.LesionNaturePedunculated);
            checkSelection(chkNOLRaised, oralHealth.LesionNatureRaised);
            checkSelection(chkNOLFlat, oralHealth.LesionNatureFlat);
            checkSelection(chkNOLPlaques, oralHealth.LesionNaturePlaques);
            checkSelection(chkNOLStriations, oralHealth.LesionNatureStriations);
            checkSelection(chkNOLOther, oralHealth.LesionNatureOther);
            txtNOLOther.Text = getOtherValue(oralHealth.LesionNatureOther);
            txtDL.Text = oralHealth.LesionDesc2;
            lblLesionDesc2.Text = HttpUtility.HtmlEncode(oralHealth.LesionDesc2);
            lblLesionColor.Text = HttpUtility.HtmlEncode(checkedToString(new string[]
            {
                  oralHealth.LesionColorWhite, oralHealth.LesionColorRed, oralHealth.LesionColorRedWhite, oralHealth.LesionColorBlue
                , oralHealth.LesionColorBlack, oralHealth.LesionColorOther
            }));
            checkSelection(chkCOLWhite, oralHealth.LesionColorWhite);
            checkSelection(chkCOLRed, oralHealth.LesionColorRed);
            checkSelection(chkCOLRedWhite, oralHealth.LesionColorRedWhite);
            checkSelection(chkCOLBlue, oralHealth.LesionColorBlue);
            checkSelection(chkCOLBlack, oralHealth.LesionColorBlack);
            checkSelection(chkCOLOther, oralHealth.LesionColorOther);
            txtCOLOther.Text = getOtherValue(oralHealth.LesionColorOther);
            lblWhitePlaques.Text = HttpUtility.HtmlEncode(oralHealth.WhitePlaquesWipable);
            // Yes and N/A are matched explicitly; anything else, including an empty value, selects
            // No.
            if (rbWPYes.Text == oralHealth.WhitePlaquesWipable)
            {
                rbWPNo.Checked = false;
                rbWPNA.Checked = false;
                rbWPYes.Checked = true;
            }
            else if (rbWPNA.Text == oralHealth.WhitePlaquesWipable)
            {
                rbWPYes.Checked = false;
                rbWPNo.Checked = false;
                rbWPNA.Checked = true;
            }
            else
            {
                rbWPYes.Checked = false;
                rbWPNA.Checked = false;
                rbWPNo.Checked = true;
            }
            lblLesionBorders.Text = HttpUtility.HtmlEncode(checkedToString(new string[]
            {
                  oralHealth.LesionBordersNone, oralHealth.LesionBordersFlat, oralHealth.LesionBordersRolled, oralHealth.LesionBordersRaised
                , oralHealth.LesionBordersDefined, oralHealth.LesionBordersDiffused, oralHealth.LesionBordersRugged, oralHealth.LesionBordersOther
            }));
            checkSelection(chkBOLNone, oralHealth.LesionBordersNone);
            checkSelection(chkBOLFlat, oralHealth.LesionBordersFlat);
            checkSelection(chkBOLRolled, oralHealth.LesionBordersRolled);
            checkSelection(chkBOLRaised, oralHealth.LesionBordersRaised);
            checkSelection(chkBOLDefined, oralHealth.LesionBordersDefined);
            checkSelection(chkBOLDiffused, oralHealth.LesionBordersDiffused);
            checkSelection(chkBOLRugged, oralHealth.LesionBordersRugged);
            checkSelection(chkBOLOther, oralHealth.LesionBordersOther);
            txtBOLOther.Text = getOtherValue(oralHealth.LesionBordersOther);
            lblLesionTexture.Text = HttpUtility.HtmlEncode(checkedToString(new string[]
            {
                  oralHealth.LesionTextureSoft, oralHealth.LesionTextureHard, oralHealth.LesionTextureBoneHard 
                , oralHealth.LesionTextureOther
            }));
            checkSelection(chkTOLSoft, oralHealth.LesionTextureSoft);
            checkSelection(chkTOLHard, oralHealth.LesionTextureHard);
            checkSelection(chkTOLBoneHard, oralHealth.LesionTextureBoneHard);
            checkSelection(chkTOLOther, oralHealth.LesionTextureOther);
            txtTOLOther.Text = getOtherValue(oralHealth.LesionTextureOther);
            lblPainOnPalp.Text = HttpUtility.HtmlEncode(oralHealth.PalpitationPain);
            if (rbPOPYes.Text == oralHealth.PalpitationPain)
            {
                rbPOPNo.Checked = false;
                rbPOPYes.Checked = true;
            }
            else
            {
                rbPOPYes.Checked = false;
                rbPOPNo.Checked = true;
            }
            txtPrevFindings.Text = oralHealth.PrevFindings;
            lblPrevFindings.Text = HttpUtility.HtmlEncode(oralHealth.PrevFindings);
            txtCommentsAdditionalInfo.Text = oralHealth.CommentsAndAdditInfo;
            lblAdditionalComments.Text = HttpUtility.HtmlEncode(oralHealth.CommentsAndAdditInfo);
            lblProvDiag.Text = HttpUtility.HtmlEncode(provDiag);
            // Without a referral ID there is nothing to open or navigate to, so both buttons are
            // hidden.
            if (string.IsNullOrEmpty(referralID))
            {
                btnOpen.Visible = false;
                btnNavigate.Visible = false;
            }
            else
            {
                btnOpen.Visible = true;
                btnNavigate.Visible = true;
                // The referral ID is placed between quotes in a client script that calls the
                // parent frame's ObjHandler. Every caller passes the text of a numeric referral
                // ID, which contains no quote characters.
                btnNavigate.OnClientClick = "parent.ObjHandler.navigate('Referral', '" + referralID + "', false);parent.ObjHandler.selectHomeTab();";
                btnOpen.OnClientClick = "parent.ObjHandler.open('Referral', '" + referralID + "')";
            }
        }

        /// <summary>
        /// Copies the edit controls into the record. Radio pairs write a value only when a button
        /// is checked, so a pair with nothing checked keeps the record's earlier value. Plain
        /// checkboxes store their own Text or "", and each Other checkbox stores "Other: " followed
        /// by its text box, or "" when unchecked.
        /// </summary>
        private void UpdateOralHealth(
            OralHealth oralHealth
          , Document document
          )
        {
            // Sets the link to the host document; for a new form this is the ID assigned when the
            // document was saved just before.
            oralHealth.DocumentID = document.DocumentID;
            // The stored value is the radio button's displayed Text, which LoadControls later
            // compares with that same Text, so changing a button's Text makes older stored values
            // no longer match.
            if (rbFormTypeNew.Checked) oralHealth.FormType = rbFormTypeNew.Text;
            if (rbFormTypeFollowUp.Checked) oralHealth.FormType = rbFormTypeFollowUp.Text;
            oralHealth.Occupation = txtOccupation.Text;
            oralHealth.MaritalStatus = ddlMaritalStatus.SelectedValue;
            oralHealth.ChildrenCount = txtNumChildren.Text;
            oralHealth.AlcoholConsumption = ddlConsumeAlcohol.SelectedValue;
            if (rbSmokerYes.Checked) oralHealth.Smoker = rbSmokerYes.Text;
            if (rbSmokerNo.Checked) oralHealth.Smoker = rbSmokerNo.Text;
            // Taken from the list's Value, which for a value LoadControls appended is the stored
            // string itself.
            oralHealth.SmokerType = ddlSmokerType.Value;
            oralHealth.SmokerDuration = ddlSmokerDuration.Value;
            if (rbMHHIVPos.Checked) oralHealth.HIVStatus = rbMHHIVPos.Text;
            if (rbMHHIVNeg.Checked) oralHealth.HIVStatus = rbMHHIVNeg.Text;
            if (rbMHHIVUnk.Checked) oralHealth.HIVStatus = rbMHHIVUnk.Text;
            if (rbMHHIVHAARTYes.Checked) oralHealth.OnHaart = rbMHHIVHAARTYes.Text;
            if (rbMHHIVHAARTNo.Checked) oralHealth.OnHaart = rbMHHIVHAARTNo.Text;
            if (rbMHHistOfTBYes.Checked) oralHealth.HistoryOfTB = rbMHHistOfTBYes.Text;
            if (rbMHHistOfTBNo.Checked) oralHealth.HistoryOfTB = rbMHHistOfTBNo.Text;
            oralHealth.ifHistoryOfTB = txtMHHistOfTB.Text;
            oralHealth.MedHistNone = getCheckedText(chkMHNone);
            oralHealth.MedHistHTN = getCheckedText(chkMHHTN);
            oralHealth.MedHistHeartAttackSurgery = getCheckedText(chkMHHeartAttack);
            oralHealth.MedHistDiabetic = getCheckedText(chkMHDiabetic);
            oralHealth.MedHistHeartMurmur = getCheckedText(chkMHHeartMurmur);
            oralHealth.MedHistCancer = getCheckedText(chkMHCancer);
            oralHealth.MedHistHepatitis = getCheckedText(chkMHHepatitis);
            oralHealth.MedHistRenalDisease = getCheckedText(chkMHRenalDisease);
            // Stored as "Other: " plus the typed text even when the text is empty; "Other: " alone
            // is still non-empty, so the Other checkbox reappears ticked with an empty text box.
            if (chkMHOther.Checked)
            {
                oralHealth.MedHistOther = "Other: " + txtMHOther.Text;
            }
            else
            {
                oralHealth.MedHistOther = "";
            }
            oralHealth.MedHistMeds = txtMHMedList.Text;
            oralHealth.MedHistAllergies = txtAllergies.Text;
            oralHealth.ComplaintPain = getCheckedText(chkPCPain);
            oralHealth.ComplaintSwelling = getCheckedText(chkPCSwelling);
            oralHealth.ComplaintGrowth = getCheckedText(chkPCGrowth);
            oralHealth.ComplaintBleeding = getCheckedText(chkPCBleeding);
            oralHealth.ComplaintPus = getCheckedText(chkPCPus);
            oralHealth.ComplaintPaesthesia = getCheckedText(chkPCParesthesia);
            oralHealth.ComplaintItching = getCheckedText(chkPCItching);
            oralHealth.ComplaintBurning = getCheckedText(chkPCBurning);
            if (chkPCOther.Checked)
            {
                oralHealth.ComplaintOther = "Other: " + txtPCOther.Text;
            }
            else
            {
                oralHealth.ComplaintOther = "";
            }
            oralHealth.ComplaintDuration = txtComplaintDuration.Text;
            if (rbLesionBeforeYes.Checked) oralHealth.HadLesionBefore = rbLesionBeforeYes.Text;
            if (rbLesionBeforeNo.Checked) oralHealth.HadLesionBefore = rbLesionBeforeNo.Text;
            oralHealth.PainNatureNone = getCheckedText(chkNOPNone);
            oralHealth.PainNatureSharpStabbing = getCheckedText(chkNOPSharp);
            oralHealth.PainNatureDullAche = getCheckedText(chkNOPDull);
            oralHealth.PainNatureContinuous = getCheckedText(chkNOPContinuous);
            oralHealth.PainNatureIntermittent = getCheckedText(chkNOPIntermittent);
            oralHealth.PainNatureMild = getCheckedText(chkNOPMild);
            oralHealth.PainNatureModerate = getCheckedText(chkNOPModerate);
            oralHealth.PainNatureSevere = getCheckedText(chkNOPSevereDisturbsSleep);
            if (chkNOPOther.Checked)
            {
                oralHealth.PainNatureOther = "Other: " + txtNOPOther.Text;
            }
            else
            {
                oralHealth.PainNatureOther = "";
            }
            oralHealth.PrevTreatmentNone = getCheckedText(chkPTNone);
            oralHealth.PrevTreatmentAntibiotics = getCheckedText(chkPTAntibiotics);
            oralHealth.PrevTreatmentAnalgesics = getCheckedText(chkPTAnalgesics);
            oralHealth.PrevTreatmentAntifungal = getCheckedText(chkPTAntifungal);
            if (chkPTOther.Checked)
            {
                oralHealth.PrevTreatmentOther = "Other: " + txtPTOther.Text;
            }
            else
            {
                oralHealth.PrevTreatmentOther = "";
            }
            oralHealth.MedEffectsBetter = getCheckedText(chkEOMOLBetter);
            oralHealth.MedEffectsWorse = getCheckedText(chkEOMOLWorse);
            oralHealth.MedEffectsNoChange = getCheckedText(chkEOMOLNoChange);
            oralHealth.MedEffectsNoMeds = getCheckedText(chkEOMOLNoMedications);
            if (chkEOMOLOther.Checked)
            {
                oralHealth.MedEffectsOther = "Other: " + txtEOMOLOther.Text;
            }
            else
            {
                oralHealth.MedEffectsOther = "";
            }
            oralHealth.FamMedHistory = txtFMH.Text;
            oralHealth.LesionDesc1 = txtLocations.Text;
            if (rbTIYes.Checked) oralHealth.TeethInvolved = rbTIYes.Text;
            if (rbTINo.Checked) oralHealth.TeethInvolved = rbTINo.Text;
            oralHealth.TeethInvolvedDesc = txtTIDescribe.Text;
            oralHealth.LesionNatureNone = getCheckedText(chkNOLNone);
            oralHealth.LesionNatureUlcer = getCheckedText(chkNOLUlcer);
            oralHealth.LesionNatureNodule = getCheckedText(chkNOLNodule);
            oralHealth.LesionNaturePedunculated = getCheckedText(chkNOLPedunculated);
            oralHealth.LesionNatureRaised = getCheckedText(chkNOLRaised);
            oralHealth.LesionNatureFlat = getCheckedText(chkNOLFlat);
            oralHealth.LesionNaturePlaques = getCheckedText(chkNOLPlaques);
            oralHealth.LesionNatureStriations = getCheckedText(chkNOLStriations);
            if (chkNOLOther.Checked)
            {
                oralHealth.LesionNatureOther = "Other: " + txtNOLOther.Text;
            }
            else
            {
                oralHealth.LesionNatureOther = "";
            }
            oralHealth.LesionDesc2 = txtDL.Text;
            oralHealth.LesionColorWhite = getCheckedText(chkCOLWhite);
            oralHealth.LesionColorRed = getCheckedText(chkCOLRed);
            oralHealth.LesionColorRedWhite = getCheckedText(chkCOLRedWhite);
            oralHealth.LesionColorBlue = getCheckedText(chkCOLBlue);
            oralHealth.LesionColorBlack = getCheckedText(chkCOLBlack);
            if (chkCOLOther.Checked)
            {
                oralHealth.LesionColorOther = "Other: " + txtCOLOther.Text;
            }
            else
            {
                oralHealth.LesionColorOther = "";
            }
            // Three separate ifs; only one of these radios is expected to be checked at once, and
            // if none is, the stored value stays as it was.
            if (rbWPYes.Checked) oralHealth.WhitePlaquesWipable = rbWPYes.Text;
            if (rbWPNo.Checked) oralHealth.WhitePlaquesWipable = rbWPNo.Text;
            if (rbWPNA.Checked) oralHealth.WhitePlaquesWipable = rbWPNA.Text;
            oralHealth.LesionBordersNone = getCheckedText(chkBOLNone);
            oralHealth.LesionBordersFlat = getCheckedText(chkBOLFlat);
            oralHealth.LesionBordersRolled = getCheckedText(chkBOLRolled);
            oralHealth.LesionBordersRaised = getCheckedText(chkBOLRaised);
            oralHealth.LesionBordersDefined = getCheckedText(chkBOLDefined);
            oralHealth.LesionBordersDiffused = getCheckedText(chkBOLDiffused);
            oralHealth.LesionBordersRugged = getCheckedText(chkBOLRugged);
            if (chkBOLOther.Checked)
            {
                oralHealth.LesionBordersOther = "Other: " + txtBOLOther.Text;
            }
            else
            {
                oralHealth.LesionBordersOther = "";
            }
            oralHealth.LesionTextureSoft = getCheckedText(chkTOLSoft);
            oralHealth.LesionTextureHard = getCheckedText(chkTOLHard);
            oralHealth.LesionTextureBoneHard = getCheckedText(chkTOLBoneHard);
            if (chkTOLOther.Checked)
            {
                oralHealth.LesionTextureOther = "Other: " + txtTOLOther.Text;
            }
            else
            {
                oralHealth.LesionTextureOther = "";
            }
            if (rbPOPYes.Checked) oralHealth.PalpitationPain = rbPOPYes.Text;
            if (rbPOPNo.Checked) oralHealth.PalpitationPain = rbPOPNo.Text;
            oralHealth.PrevFindings = txtPrevFindings.Text;
            oralHealth.CommentsAndAdditInfo = txtCommentsAdditionalInfo.Text;
        }

        /// <summary>
        /// Returns the checkbox's Text when ticked and an empty string otherwise, so each option
        /// field records which option was chosen by its label.
        /// </summary>
        private string getCheckedText(CheckBox chk)
        {
            if (chk.Checked)
                return chk.Text;
            else
                return "";
        }

        /// <summary>
        /// Joins the non-empty entries with ", " and skips null or empty ones. For example, { "",
        /// "HTN", "", "Other: gum" } gives "HTN, Other: gum", and a list with nothing set gives "".
        /// </summary>
        private string checkedToString(IList<string> options)
        {
            string val = "";
            foreach (string o in options)
            {
                if (!string.IsNullOrEmpty(o))
                {
                    if (string.IsNullOrEmpty(val))
                    {
                        val = o;
                    }
                    else
                    {
                        val = val + ", " + o;
                    }
                }
            }

            return val;
        }

        /// <summary>
        /// Ticks a checkbox from one stored option field. The value must not be null, since it is
        /// split right away.
        /// </summary>
        private void checkSelection(CheckBox chk, string value)
        {
            // parts[0] is the text before the first colon, or the whole value if there is none;
            // for "Other: ulcer" it is "Other", and for "Diabetic" it is "Diabetic".
            string[] parts = value.Split(':');
            // For a checkbox whose Text is "other" in any letter case, any non-empty stored value
            // ticks it, since the stored value carries the typed text after the prefix.
            if (chk.Text.ToLower() == "other")
            {
                chk.Checked = !string.IsNullOrEmpty(value);
            }
            else
            {
                // Other checkboxes are ticked only when the stored text before any colon equals
                // their Text exactly, letter case included; an empty value ticks none of them
                // unless a checkbox's Text is itself empty.
                chk.Checked = chk.Text == parts[0];
            }
        }

        /// <summary>
        /// Returns the free text that follows the first colon of a stored Other value, minus
        /// leading spaces, or "" when there is no colon. The value must not be null.
        /// </summary>
        private string getOtherValue(string value)
        {
            // Splitting into at most two parts keeps later colons in the text: "Other: a:b" gives
            // "a:b", while "" or "Diabetic" gives "".
            string[] parts = value.Split(new[] { ':' }, 2);
            if (parts.Count() > 1)
            {
                return parts[1].TrimStart(' ');
            }
            else
                return "";
        }

    }
}
