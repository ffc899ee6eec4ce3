// Stand-in for the host application's form page base and document header (namespace SecondOpinion):
// sign-in from the request's AuthToken, the form's state in ViewState, and the document services
// that a form plug-in calls. Not the host's own code.
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using SecondOpinion.RESTApi.v1;

namespace SecondOpinion
{
    public abstract class SOFormBasePage : Page
    {
        User _currentUser;
        bool _signInChecked;

        public ISecondOpinionBus Bus { get { return SecondOpinionBus.Instance; } }

        public string Version { get { return typeof(SOFormBasePage).Assembly.GetName().Version.ToString(); } }

        public User CurrentUser
        {
            get
            {
                if (!_signInChecked)
                {
                    _signInChecked = true;
                    using (var scope = new UnitOfWorkScope())
                    {
                        _currentUser = CRAM.Auth(Request["AuthToken"], scope);
                    }
                }
                return _currentUser;
            }
        }

        public int CurrentUserID { get { return CurrentUser == null ? 0 : CurrentUser.UserID; } }

        public bool InEditMode { get { return (bool?)ViewState["InEditMode"] ?? false; } set { ViewState["InEditMode"] = value; } }
        public int DocumentID { get { return (int?)ViewState["DocumentID"] ?? 0; } set { ViewState["DocumentID"] = value; } }
        public int PatientID { get { return (int?)ViewState["PatientID"] ?? 0; } set { ViewState["PatientID"] = value; } }
        public int ReferralID { get { return (int?)ViewState["ReferralID"] ?? 0; } set { ViewState["ReferralID"] = value; } }

        public Referral Referral
        {
            get { return new UnitOfWorkScope().DbContext.Referrals.FirstOrDefault(r => r.ReferralID == ReferralID); }
        }

        /// <summary>On the first GET: ObjectID opens a document, ParentIDType and ParentID start a new one.</summary>
        public void ProcessRequest()
        {
            if (IsPostBack) return;
            int id;
            if (int.TryParse(Request["ObjectID"], out id))
            {
                OpenObject(id);
            }
            else if (Request["ParentIDType"] != null && int.TryParse(Request["ParentID"], out id))
            {
                CreateObject((IDType)Enum.Parse(typeof(IDType), Request["ParentIDType"], true), id);
            }
        }

        protected abstract void CreateObject(IDType parentIDType, int parentID);

        protected abstract void OpenObject(int objectID);

        /// <summary>Wired to LoadComplete by the page's AutoEventWireup.</summary>
        protected virtual void Page_LoadComplete(object sender, EventArgs e)
        {
        }

        protected void StartNewDocument(IDType parentIDType, int parentID)
        {
            InEditMode = true;
            DocumentID = 0;
            if (parentIDType == IDType.Referral)
            {
                ReferralID = parentID;
                PatientID = Referral.Patient.PatientID;
            }
        }

        protected void LoadExistingDocument(int documentID)
        {
            InEditMode = false;
            DocumentID = documentID;
        }

        protected Document CreateDocument(UnitOfWorkScope scope, string documentTypeGUID)
        {
            var document = scope.DbContext.Create<Document>();
            document.DocumentType = scope.DbContext.DocumentTypes.FirstOrDefault(t => t.GUID == documentTypeGUID);
            document.FileName = document.Description = document.DocumentType == null ? "" : document.DocumentType.Name;
            document.Referral = Referral;
            document.Patient = document.Referral.Patient;
            document.Author = CurrentUser;
            return scope.DbContext.Add(document);
        }

        protected void RaiseFormCloseForDocument()
        {
            RaiseFormEvent("formClose");
        }

        protected void RaiseFormChangedForDocument()
        {
            RaiseFormEvent("formChanged");
        }

        void RaiseFormEvent(string name)
        {
            Bus.Log.Info("Form event " + name + " for document " + DocumentID + " of referral " + ReferralID);
            ClientScript.RegisterStartupScript(GetType(), name,
                "if (parent.ObjHandler) parent.ObjHandler." + name + "('Document', " + DocumentID + ", " + ReferralID + ");", true);
        }
    }
}

/// <summary>Stand-in for the host's document header: the patient (and document) that a form is about.</summary>
public class ViewDocumentHeader : UserControl
{
    public void LoadPatient(SecondOpinion.Patient patient)
    {
        ViewState["Header"] = "Patient: " + patient.FirstName + " " + patient.LastName + " (" + patient.VisibleID + "), born " + patient.DateOfBirth.ToString("yyyy-MM-dd");
    }

    public void LoadDocument(int documentID)
    {
        var document = new SecondOpinion.UnitOfWorkScope().DbContext.Documents.FirstOrDefault(d => d.DocumentID == documentID);
        if (document == null) return;
        LoadPatient(document.Patient);
        ViewState["Header"] += ", " + document.FileName + " #" + document.DocumentID;
    }

    protected override void Render(HtmlTextWriter writer)
    {
        // Render writes only the header text, so the control's child controls and markup are not
        // rendered, unlike UserControl's default Render, which renders its children.
        writer.Write("<div class=\"document-header\">" + HttpUtility.HtmlEncode(ViewState["Header"] as string) + "</div>");
    }
}
