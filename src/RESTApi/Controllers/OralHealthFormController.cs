/*
 * Handles a POST of an oral health form: it authorizes the caller's token, then either returns an
 * already stored record with the same PostID or creates a patient (when none matches), an oral
 * health referral, a document and the plugin's form record. The work spans two kinds of unit of
 * work. The core store holds the user, patient, referral and document, while the plugin store
 * holds the form row, which is linked to the document only by its ID. Along the way it writes
 * audit entries and pushes SignalR updates to dashboards. After the response is built, a
 * background task sends a ready notification. checkRequired validates the mandatory request fields
 * before anything is written.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.IO;
using System.Xml.Serialization;
using Microsoft.AspNet.SignalR;
using Microsoft.AspNet.SignalR.Hubs;

using log4net;
using SecondOpinion;
using SecondOpinion.RESTApi.v1;
using SecondOpinion.Dashboard;
using SecondOpinion.SignalRHubs;

using OHRACRequest = FormPlugin_OralHealth.RESTApi.v1.Access.ContentModel.Request;
using OHRACResponse = FormPlugin_OralHealth.RESTApi.OHRACResponse;

namespace FormPlugin_OralHealth.RESTApi.Controllers
{
    using OralHealth = global::FormPlugin_OralHealth;

    /// <summary>
    /// Web API controller with a single POST action; all persistence, auditing and dashboard pushes
    /// for one form submission happen inside that action.
    /// </summary>
    public class OralHealthFormController : ApiController
    {
        /// <summary>
        /// Taken from the shared SecondOpinionBus singleton when the controller is constructed, so
        /// any state set on it, such as SessionName, is set on that shared instance and not per
        /// controller.
        /// </summary>
        ISecondOpinionBus Bus = SecondOpinionBus.Instance;
        /// <summary>
        /// Logger from the same singleton; every step of Post writes an Info line here, including
        /// failures and the caught exception.
        /// </summary>
        ILog _Log = SecondOpinionBus.Instance.Log;
        
        /// <summary>
        /// AuthToken comes from the query string and defaults to empty; an empty or unknown token
        /// leaves the user null, and the action answers 401 with a null body. The request body is
        /// bound to the form model, whose field names the record copy below relies on.
        /// </summary>
        public HttpResponseMessage Post(OHRACRequest.OralHealthFormRequest OralHealthFormRequest, string AuthToken = "")
        {
            // Stores the caller's token on the shared bus before any other work, so bus calls made
            // during this request, such as AuditEntry, see it.
            Bus.SessionName = AuthToken;
            // Runs before the try block, so an exception raised while building this log line is
            // not turned into the generic 500 response by the catch below.
            _Log.Info("OralHealthFormController RESTAPI POST : Post() : Params => [ Patient_VisibleID=" + OralHealthFormRequest.Patient_VisibleID + ", Patient_DOB" + OralHealthFormRequest.Patient_DOB + ", Patient_Gender" + OralHealthFormRequest.Patient_Gender + " ]");
            try
            {
                
                // Starts as Unauthorized and stays that way unless the user is authorized and has
                // at least one site; in that case checkRequired replaces it with OK or BadRequest,
                // and that value is what the final response carries.
                HttpStatusCode statusCode = HttpStatusCode.Unauthorized;
                
                OHRACResponse.OralHealthFormResponse response = null;

                // SignalR context for ReviewHub, used for broadcasts to all clients and for adding
                // rows to single connections' dashboards; it is captured once and reused for every
                // push in this request.
                IHubContext hub = GlobalHost.ConnectionManager.GetHubContext<ReviewHub>();

                Patient p = null;
                Referral referral = null;
                Document document = null;

                User AuthorizedUser = null;

                // Holds either the duplicate found by PostID or the newly created form record;
                // both paths build the response from it.
                OralHealth.OralHealth RO_DB = null;

                // Read inside the first scope so that the user's Sites collection is counted while
                // that unit of work is still open.
                int siteCount = 0;
                using (SecondOpinion.UnitOfWorkScope UOW1 = new SecondOpinion.UnitOfWorkScope())
                {
                    _Log.Info("OralHealthFormController RESTAPI POST : Post() : (Authorizing User)");
                    // Resolves the token to a user through the core unit of work; a null result is
                    // only logged here and is acted on after the scope closes.
                    AuthorizedUser = CRAM.Auth(AuthToken, UOW1);
                    if (AuthorizedUser != null)
                    {
                        _Log.Info("OralHealthFormController RESTAPI POST : Post() : (User " + AuthorizedUser.UserName + " Authorized)");
                    }
                    else
                    {
                        _Log.Info("OralHealthFormController RESTAPI POST : Post() : User Not Authorized");
                    }
                    siteCount = AuthorizedUser != null ? AuthorizedUser.Sites.Count : 0;
                }

                // Both conditions are needed: a user with no sites gets the same 401 as an unknown
                // token, because a new patient must be placed on one of the user's sites.
                if (AuthorizedUser != null && siteCount > 0)
                {
                    _Log.Info("OralHealthFormController RESTAPI POST : Post() : PostID=" + OralHealthFormRequest.PostID);
                    
                    // PostID is optional; only when it is present can a resubmission be detected.
                    // Without it, every POST creates new rows.
                    if (!String.IsNullOrEmpty(OralHealthFormRequest.PostID)) 
                    {
                        _Log.Info("OralHealthFormController RESTAPI POST : Post() : (Checking for duplicate Post)");

                        using (OralHealth.UnitOfWorkScope UOW01 = new OralHealth.UnitOfWorkScope())
                        {
                            // Looks up an existing form record by exact PostID in the plugin
                            // store.
                            RO_DB = UOW01.DbContext.OralHealths
                                             .Where(x => x.PostID == OralHealthFormRequest.PostID)
                                             .FirstOrDefault();

                            // A match means this submission was already stored: the existing
                            // record is returned with 200, and nothing is created, audited or
                            // broadcast. The notification task is also skipped, since the method
                            // returns before reaching it.
                            if (RO_DB != null)
                            {
                                _Log.Info("OralHealthFormController RESTAPI POST : Post() : (Duplicate Post found)");
                                response = new OHRACResponse.OralHealthFormResponse(RO_DB);
                                return Request.CreateResponse<OHRACResponse.OralHealthFormResponse>(HttpStatusCode.OK, response);
                            }
                        }
                    }

                    // Also logged when PostID was empty and no check was made.
                    _Log.Info("OralHealthFormController RESTAPI POST : Post() : (Duplicate Post not found)");
                    
                    // Plain values copied out of the core scope so that the plugin audit entry,
                    // written after that scope is disposed, does not have to read entities from
                    // it.
                    int siteID = 0;
                    string siteName = "";

                    int patientID = 0;
                    string patientVisID = "";

                    int referralID = 0;
                    string referralSecID = "";
                    
                    using (SecondOpinion.UnitOfWorkScope UOW2 = new SecondOpinion.UnitOfWorkScope())
                    {
                        // Re-reads the user through this unit of work by ID, so that the Sites
                        // navigation and the Author assignments below use a user entity from the
                        // same context as the rows being added.
                        AuthorizedUser = UOW2.DbContext.Users.Where(u => u.UserID == AuthorizedUser.UserID).FirstOrDefault();

                        // Validation runs inside the scope but before any writes; a BadRequest
                        // result skips the whole creation block, leaves document null and ends
                        // with a 400 and a null body.
                        statusCode = checkRequired(OralHealthFormRequest);

                        if(statusCode == HttpStatusCode.OK) {

                            // Patient (P) - Get or Create
                            p = AuthorizedUser.Sites.ToList().SelectMany(s => s.Patients.ToList(), (s, patient) => new { s, p = patient }).Where(b => b.p.VisibleID == OralHealthFormRequest.Patient_VisibleID).Select(b => b.p).FirstOrDefault();
                            // The patient search only covers patients on the user's own sites and
                            // matches VisibleID exactly, so the same ID on another site, or with
                            // different letter case, leads to a new patient.
                            if (p == null)
                            {
                                // Case-insensitive match of the visible ID against the lookup
                                // table's OMANGID. When a row is found, its values overwrite the
                                // request's DOB, secondary ID and names before the patient is
                                // built.
                                ePatientLookup pl = UOW2.DbContext.ePatientLookups.ToList().Where(e => e.OMANGID.ToLower() == OralHealthFormRequest.Patient_VisibleID.ToLower()).FirstOrDefault();
                                if (pl != null) {
                                    // This replaces the DOB after checkRequired has already
                                    // validated the request's own DOB, so the stored value comes
                                    // from the lookup row, not from the checked one.
                                    OralHealthFormRequest.Patient_DOB = pl.DOB;
                                    OralHealthFormRequest.Patient_SecondaryID = pl.FacilityNumber; 
                                    // Splits on single spaces and keeps the first and last tokens.
                                    // For example, "Ann Marie Doe" gives first name "Ann" and last
                                    // name "Doe". A single token "Ann" gives first name "Ann" and
                                    // an empty last name, which the check below then turns into
                                    // the anonymous pair.
                                    string[] name = pl.PatientName.Split(' ');
                                    string FirstName = ( name.Count() >= 1 ? name[0] : "" );
                                    string LastName = ( name.Count() >= 2 ? name[name.Count()-1] : "" );
                                    OralHealthFormRequest.Patient_FirstName = FirstName;
                                    OralHealthFormRequest.Patient_LastName = LastName;
                                }

                                // If either name part is missing, both are replaced: first name
                                // becomes empty and last name "Anonymous". A request with only a
                                // first name therefore loses that first name.
                                if(String.IsNullOrEmpty(OralHealthFormRequest.Patient_FirstName) || String.IsNullOrEmpty(OralHealthFormRequest.Patient_LastName)) {
                                    OralHealthFormRequest.Patient_FirstName = "";
                                    OralHealthFormRequest.Patient_LastName = "Anonymous";
                                }

                                _Log.Info("OralHealthFormController RESTAPI POST : Post() : (Creating Patient)");
                                p = new Patient();

                                // A new patient always goes on the user's first site in collection
                                // order; the site-count check above ensures there is one.
                                p.Site = AuthorizedUser.Sites.FirstOrDefault();
                                p.Author = AuthorizedUser;
                                // Timestamps come from the request's DateTime, not the server
                                // clock, so created and updated times reflect the client's
                                // submission time.
                                p.CreatedDt = p.UpdatedDt = OralHealthFormRequest.DateTime;
                                p.FirstName = OralHealthFormRequest.Patient_FirstName;
                                p.LastName = OralHealthFormRequest.Patient_LastName;
                                p.VisibleID = OralHealthFormRequest.Patient_VisibleID;
                                p.SPatientID = OralHealthFormRequest.Patient_SecondaryID;
                                p.DateOfBirth = OralHealthFormRequest.Patient_DOB;
                                p.Gender = OralHealthFormRequest.Patient_Gender;

                                UOW2.DbContext.Add<Patient>(p);
                                // Saved immediately so the new patient is persisted before the
                                // referral that points to it is added, and so the audit entry can
                                // use the saved entity's ID.
                                UOW2.SaveChanges();
                                _Log.Info("OralHealthFormController RESTAPI POST : Post() : (Patient Created)");
                                // Tells every connected client that this site's data changed, so
                                // open site views can refresh.
                                hub.Clients.All.UpdateReview("Site", p.Site.SiteID.ToString());
                                // For a patient-creation entry the patient and referral context
                                // fields stay empty; the patient itself is identified through
                                // ObjectID and ObjectAddtnl.
                                Bus.AuditEntry(new AuditParams()
                                {
                                    Action = "Create",
                                    Source = "RESTApi",
                                    CUID = AuthorizedUser.UserID,
                                    CUUsername = AuthorizedUser.UserName,
                                    SiteID = p.Site.SiteID,
                                    SiteName = p.Site.Name,
                                    PatientID = 0,
                                    PatientVisibleID = "",
                                    ReferralID = 0,
                                    ReferralVisibleID = "",
                                    ObjectType = "Patient",
                                    ObjectID = p.PatientID,
                                    ObjectAddtnl = p.VisibleID
                                });
                            }

                            // Oral Health Referral (OH)
                            _Log.Info("OralHealthFormController RESTAPI POST : Post() : (Creating Referral)");
                            // A new referral is created on every non-duplicate submission,
                            // including when the patient already existed.
                            referral = new Referral();

                            referral.SecondaryID = OralHealthFormRequest.Referral_SecondaryID;
                            referral.Author = AuthorizedUser;
                            referral.Patient = p;
                            // Marked ready and non-public at creation; the non-public flag is one
                            // of the conditions for the unassigned-referrals dashboard tab below.
                            referral.Ready = true;
                            referral.Summary = OralHealthFormRequest.Referral_Summary;
                            referral.Body = OralHealthFormRequest.Referral_Body;
                            referral.Urgency = OralHealthFormRequest.Referral_Urgency;
                            // Specialty is picked by the exact name "Oral Health" after loading
                            // all specialties; if none has that name it stays null.
                            referral.Specialty = UOW2.DbContext.Specialties.ToList().Where(s => s.Name == "Oral Health").FirstOrDefault();
                            referral.ClinicLocation = OralHealthFormRequest.Referral_ClinicLocation;
                            referral.CreatedDt = referral.UpdatedDt = OralHealthFormRequest.DateTime;
                            referral.isPublic = false;

                            UOW2.DbContext.Add<Referral>(referral);
                            // Saved before the audit entry and the dashboard pushes, which read
                            // the referral's ID and its patient's site.
                            UOW2.SaveChanges();
                            _Log.Info("OralHealthFormController RESTAPI POST : Post() : (Referral Created)");

                            // The referral entry carries the patient as context and leaves the
                            // referral context fields empty, because the referral is the object
                            // being recorded.
                            Bus.AuditEntry(new AuditParams()
                            {
                                Action = "Create",
                                Source = "RESTApi",
                                CUID = AuthorizedUser.UserID,
                                CUUsername = AuthorizedUser.UserName,
                                SiteID = referral.Patient.Site.SiteID,
                                SiteName = referral.Patient.Site.Name,
                                PatientID = referral.Patient.PatientID,
                                PatientVisibleID = referral.Patient.VisibleID,
                                ReferralID = 0,
                                ReferralVisibleID = "",
                                ObjectType = "Referral",
                                ObjectID = referral.ReferralID,
                                ObjectAddtnl = referral.SecondaryID
                            });

                            // Updating Dashboard (for logged in users)
                            hub.Clients.All.UpdateReview("Patient", referral.Patient.PatientID.ToString());

                            // Every stored SignalR connection is visited, and each gets at most
                            // one row pushed, depending on which dashboard tab it belongs to.
                            var sessions = UOW2.DbContext.SigRConnections.ToList();
                            foreach (SigRConnection s in sessions)
                            {
                                switch (s.DashGroup)
                                {
                                    // On this tab only the referral's author gets the new row.
                                    case "tabWRIHC":
                                        if (s.User.UserID == referral.Author.UserID) {
                                            hub.Clients.Client(s.ConnectionId).addDashRow(s.DashGroup, CDM.newRowForWRIHC(referral, false, s.User));
                                        }
                                        break;
                                    // On this tab a row goes only to users listed as doctors on
                                    // the referral.
                                    case "tabWRATM":
                                        if (referral.Doctors.Any(d => d.User.UserID == s.User.UserID)) {
                                            hub.Clients.Client(s.ConnectionId).addDashRow(s.DashGroup, CDM.newRowForWRATM_PR_UR(referral, s.User));
                                        }
                                        break;
                                    case "tabUR":
                                        // Restricted specialists see unassigned referrals only in
                                        // specialties where they are a doctor. Their specialties
                                        // are loaded only for that case, and the short-circuit in
                                        // the condition below keeps the null list from being read
                                        // for unrestricted users.
                                        bool isRestricted = s.User.RestrictedSpecialist;
                                        IList<Specialty> specialties = isRestricted ? UOW2.DbContext.Specialties.Where(sp => sp.Doctors.Any(d => d.User.UserID == s.User.UserID)).ToList() : null;
                                        // Pushes the row only when the referral is not public, has
                                        // no doctors, its patient's site is accessible to the
                                        // connection's user, and, for restricted users, its
                                        // specialty is one of theirs. A restricted user with no
                                        // matching specialty gets nothing.
                                        if (
                                            !referral.isPublic
                                            &&
                                            ((referral.Doctors == null || referral.Doctors.Count() == 0)
                                            && SecondOpinionBus.Instance.UserHasAccessToSite(s.User, referral.Patient.Site, false))
                                            &&
                                            (!isRestricted || specialties.Any(us => us.SpecialtyID == referral.Specialty.SpecialtyID)))
                                        {
                                            hub.Clients.Client(s.ConnectionId).addDashRow(s.DashGroup, CDM.newRowForWRATM_PR_UR(referral, s.User));
                                        }
                                        break;
                                    // Connections on any other tab receive no row.
                                    default:
                                        break;
                                }
                            }

                            // Document (D)
                            _Log.Info("OralHealthFormController RESTAPI POST : Post() : (Creating Document)");
                            // The document is created through the context and then added. It links
                            // the same referral and patient, and gets a fixed file name and
                            // description.
                            document = UOW2.DbContext.Create<Document>();
                            
                            document.CreatedDt = document.UpdatedDt = OralHealthFormRequest.DateTime;
                            document.FileName = "Oral Health Form";
                            document.Description = "Oral Health Form";
                            document.Referral = referral;
                            document.Patient = p;
                            document.Author = AuthorizedUser;
                            // Document type is selected by a fixed GUID from the full list of
                            // types; it is null if no type carries that GUID.
                            document.DocumentType = UOW2.DbContext.DocumentTypes
                                                .ToList()
                                                .Where(dt => dt.GUID == "3853ec05-557d-4d69-9609-d6e1f5db4a03")
                                                .FirstOrDefault();

                            // Save
                            UOW2.DbContext.Add<Document>(document);
                            // Saved before the ID and name values below are read, and before the
                            // plugin scope stores a reference to this document's ID.
                            UOW2.SaveChanges();
                            _Log.Info("OralHealthFormController RESTAPI POST : Post() : (Document Created)");

                            // Copied into plain locals while the scope is open; after it closes,
                            // the plugin audit entry uses these values instead of navigating the
                            // document.
                            siteID = document.Patient.Site.SiteID;
                            siteName = document.Patient.Site.Name;

                            patientID = document.Patient.PatientID;
                            patientVisID = document.Patient.VisibleID;

                            referralID = document.Referral.ReferralID;
                            referralSecID = document.Referral.SecondaryID;
                        }
                    }

                    // document is only set when validation passed inside the core scope, so this
                    // block is skipped for 400 responses and left for the final 401 or 400 return.
                    if (document != null)
                    {
                        // A separate unit of work for the plugin's own store; this form row and
                        // the core rows are saved by different SaveChanges calls.
                        using (OralHealth.UnitOfWorkScope UOW3 = new OralHealth.UnitOfWorkScope())
                        {
                            _Log.Info("OralHealthFormController RESTAPI POST : Post() : (Creating OralHealth)");
                            RO_DB = UOW3.DbContext.Create<OralHealth.OralHealth>();
                            // The only link from the form record to the core data is this document
                            // ID.
                            RO_DB.DocumentID = document.DocumentID;

                            // Every text field first gets an empty string so no column is left
                            // null. The request values below overwrite these defaults only when
                            // they are non-null, so an omitted field is stored as empty and an
                            // explicit empty string stays empty.
                            RO_DB.FormType = "";
                            RO_DB.Occupation = "";
                            RO_DB.MaritalStatus = "";
                            RO_DB.ChildrenCount = "";
                            RO_DB.AlcoholConsumption = "";
                            RO_DB.Smoker = "";
                            RO_DB.SmokerType = "";
                            RO_DB.SmokerDuration = "";
                            RO_DB.HIVStatus = "";
                            RO_DB.OnHaart = "";
                            RO_DB.HistoryOfTB = "";
                            RO_DB.ifHistoryOfTB = "";
                            RO_DB.MedHistNone = "";
                            RO_DB.MedHistHTN = "";
                            RO_DB.MedHistHeartAttackSurgery = "";
                            RO_DB.MedHistDiabetic = "";
                            RO_DB.MedHistHeartMurmur = "";
                            RO_DB.MedHistCancer = "";
                            RO_DB.MedHistHepatitis = "";
                            RO_DB.MedHistRenalDisease = "";
                            RO_DB.MedHistOther = "";
                            RO_DB.MedHistMeds = "";
                            RO_DB.MedHistAllergies = "";
                            RO_DB.ComplaintPain = "";
                            RO_DB.ComplaintSwelling = "";
                            RO_DB.ComplaintGrowth = "";
                            RO_DB.ComplaintBleeding = "";
                            RO_DB.ComplaintPus = "";
                            RO_DB.ComplaintPaesthesia = "";
                            RO_DB.ComplaintItching = "";
                            RO_DB.ComplaintBurning = "";
                            RO_DB.ComplaintOther = "";
                            RO_DB.ComplaintDuration = "";
                            RO_DB.HadLesionBefore = "";
                            RO_DB.PainNatureNone = "";
                            RO_DB.PainNatureSharpStabbing = "";
                            RO_DB.PainNatureDullAche = "";
                            RO_DB.PainNatureContinuous = "";
                            RO_DB.PainNatureIntermittent = "";
                            RO_DB.PainNatureMild = "";
                            RO_DB.PainNatureModerate = "";
                            RO_DB.PainNatureSevere = "";
                            RO_DB.PainNatureOther = "";
                            RO_DB.PrevTreatmentNone = "";
                            RO_DB.PrevTreatmentAntibiotics = "";
                            RO_DB.PrevTreatmentAnalgesics = "";
                            RO_DB.PrevTreatmentAntifungal = "";
                            RO_DB.PrevTreatmentOther = "";
                            RO_DB.MedEffectsBetter = "";
                            RO_DB.MedEffectsWorse = "";
                            RO_DB.MedEffectsNoChange = "";
                            RO_DB.MedEffectsNoMeds = "";
                            RO_DB.MedEffectsOther = "";
                            RO_DB.FamMedHistory = "";
                            RO_DB.LesionDesc1 = "";
                            RO_DB.TeethInvolved = "";
                            RO_DB.TeethInvolvedDesc = "";
                            RO_DB.LesionNatureNone = "";
                            RO_DB.LesionNatureUlcer = "";
                            RO_DB.LesionNatureNodule = "";
                            RO_DB.LesionNaturePedunculated = "";
                            RO_DB.LesionNatureRaised = "";
                            RO_DB.LesionNatureFlat = "";
                            RO_DB.LesionNaturePlaques = "";
                            RO_DB.LesionNatureStriations = "";
                            RO_DB.LesionNatureOther = "";
                            RO_DB.LesionDesc2 = "";
                            RO_DB.LesionColorWhite = "";
                            RO_DB.LesionColorRed = "";
                            RO_DB.LesionColorRedWhite = "";
                            RO_DB.LesionColorBlue = "";
                            RO_DB.LesionColorBlack = "";
                            RO_DB.LesionColorOther = "";
                            RO_DB.WhitePlaquesWipable = "";
                            RO_DB.LesionBordersNone = "";
                            RO_DB.LesionBordersFlat = "";
                            RO_DB.LesionBordersRolled = "";
                            RO_DB.LesionBordersRaised = "";
                            RO_DB.LesionBordersDefined = "";
                            RO_DB.LesionBordersDiffused = "";
                            RO_DB.LesionBordersRugged = "";
                            RO_DB.LesionBordersOther = "";
                            RO_DB.LesionTextureSoft = "";
                            RO_DB.LesionTextureHard = "";
                            RO_DB.LesionTextureBoneHard = "";
                            RO_DB.LesionTextureOther = "";
                            RO_DB.PalpitationPain = "";
                            RO_DB.PrevFindings = "";
                            RO_DB.CommentsAndAdditInfo = "";

                            // Each request field replaces its default only when it is not null;
                            // adding a field to the form means adding both a default above and a
                            // copy line here.
                            if (OralHealthFormRequest.FormType != null) RO_DB.FormType = OralHealthFormRequest.FormType;
                            if( OralHealthFormRequest.Occupation != null) RO_DB.Occupation = OralHealthFormRequest.Occupation;
                            if( OralHealthFormRequest.MaritalStatus != null) RO_DB.MaritalStatus = OralHealthFormRequest.MaritalStatus;
                            if( OralHealthFormRequest.ChildrenCount != null) RO_DB.ChildrenCount = OralHealthFormRequest.ChildrenCount;
                            if( OralHealthFormRequest.AlcoholConsumption != null) RO_DB.AlcoholConsumption = OralHealthFormRequest.AlcoholConsumption;
                            if( OralHealthFormRequest.Smoker != null) RO_DB.Smoker = OralHealthFormRequest.Smoker;
                            if( OralHealthFormRequest.SmokerType != null) RO_DB.SmokerType = OralHealthFormRequest.SmokerType;
                            if( OralHealthFormRequest.SmokerDuration != null) RO_DB.SmokerDuration = OralHealthFormRequest.SmokerDuration;
                            if( OralHealthFormRequest.HIVStatus != null) RO_DB.HIVStatus = OralHealthFormRequest.HIVStatus;
                            if( OralHealthFormRequest.OnHaart != null) RO_DB.OnHaart = OralHealthFormRequest.OnHaart;
                            if( OralHealthFormRequest.HistoryOfTB != null) RO_DB.HistoryOfTB = OralHealthFormRequest.HistoryOfTB;
                            if( OralHealthFormRequest.ifHistoryOfTB != null) RO_DB.ifHistoryOfTB = OralHealthFormRequest.ifHistoryOfTB;
                            if( OralHealthFormRequest.MedHistNone != null) RO_DB.MedHistNone = OralHealthFormRequest.MedHistNone;
                            if( OralHealthFormRequest.MedHistHTN != null) RO_DB.MedHistHTN = OralHealthFormRequest.MedHistHTN;
                            if( OralHealthFormRequest.MedHistHeartAttackSurgery != null) RO_DB.MedHistHeartAttackSurgery = OralHealthFormRequest.MedHistHeartAttackSurgery;
                            if( OralHealthFormRequest.MedHistDiabetic != null) RO_DB.MedHistDiabetic = OralHealthFormRequest.MedHistDiabetic;
                            if( OralHealthFormRequest.MedHistHeartMurmur != null) RO_DB.MedHistHeartMurmur = OralHealthFormRequest.MedHistHeartMurmur;
                            if( OralHealthFormRequest.MedHistCancer != null) RO_DB.MedHistCancer = OralHealthFormRequest.MedHistCancer;
                            if( OralHealthFormRequest.MedHistHepatitis != null) RO_DB.MedHistHepatitis = OralHealthFormRequest.MedHistHepatitis;
                            if( OralHealthFormRequest.MedHistRenalDisease != null) RO_DB.MedHistRenalDisease = OralHealthFormRequest.MedHistRenalDisease;
                            if( OralHealthFormRequest.MedHistOther != null) RO_DB.MedHistOther = OralHealthFormRequest.MedHistOther;
                            if( OralHealthFormRequest.MedHistMeds != null) RO_DB.MedHistMeds = OralHealthFormRequest.MedHistMeds;
                            if( OralHealthFormRequest.MedHistAllergies != null) RO_DB.MedHistAllergies = OralHealthFormRequest.MedHistAllergies;
                            if( OralHealthFormRequest.ComplaintPain != null) RO_DB.ComplaintPain = OralHealthFormRequest.ComplaintPain;
                            if( OralHealthFormRequest.ComplaintSwelling != null) RO_DB.ComplaintSwelling = OralHealthFormRequest.ComplaintSwelling;
                            if( OralHealthFormRequest.ComplaintGrowth != null) RO_DB.ComplaintGrowth = OralHealthFormRequest.ComplaintGrowth;
                            if( OralHealthFormRequest.ComplaintBleeding != null) RO_DB.ComplaintBleeding = OralHealthFormRequest.ComplaintBleeding;
                            if( OralHealthFormRequest.ComplaintPus != null) RO_DB.ComplaintPus = OralHealthFormRequest.ComplaintPus;
                            if( OralHealthFormRequest.ComplaintPaesthesia != null) RO_DB.ComplaintPaesthesia = OralHealthFormRequest.ComplaintPaesthesia;
                            if( OralHealthFormRequest.ComplaintItching != null) RO_DB.ComplaintItching = OralHealthFormRequest.ComplaintItching;
                            if( OralHealthFormRequest.ComplaintBurning != null) RO_DB.ComplaintBurning = OralHealthFormRequest.ComplaintBurning;
                            if( OralHealthFormRequest.ComplaintOther != null) RO_DB.ComplaintOther = OralHealthFormRequest.ComplaintOther;
                            if( OralHealthFormRequest.ComplaintDuration != null) RO_DB.ComplaintDuration = OralHealthFormRequest.ComplaintDuration;
                            if( OralHealthFormRequest.HadLesionBefore != null) RO_DB.HadLesionBefore = OralHealthFormRequest.HadLesionBefore;
                            if( OralHealthFormRequest.PainNatureNone != null) RO_DB.PainNatureNone = OralHealthFormRequest.PainNatureNone;
                            if( OralHealthFormRequest.PainNatureSharpStabbing != null) RO_DB.PainNatureSharpStabbing = OralHealthFormRequest.PainNatureSharpStabbing;
                            if( OralHealthFormRequest.PainNatureDullAche != null) RO_DB.PainNatureDullAche = OralHealthFormRequest.PainNatureDullAche;
                            if( OralHealthFormRequest.PainNatureContinuous != null) RO_DB.PainNatureContinuous = OralHealthFormRequest.PainNatureContinuous;
                            if( OralHealthFormRequest.PainNatureIntermittent != null) RO_DB.PainNatureIntermittent = OralHealthFormRequest.PainNatureIntermittent;
                            if( OralHealthFormRequest.PainNatureMild != null) RO_DB.PainNatureMild = OralHealthFormRequest.PainNatureMild;
                            if( OralHealthFormRequest.PainNatureModerate != null) RO_DB.PainNatureModerate = OralHealthFormRequest.PainNatureModerate;
                            if( OralHealthFormRequest.PainNatureSevere != null) RO_DB.PainNatureSevere = OralHealthFormRequest.PainNatureSevere;
                            if( OralHealthFormRequest.PainNatureOther != null) RO_DB.PainNatureOther = OralHealthFormRequest.PainNatureOther;
                            if( OralHealthFormRequest.PrevTreatmentNone != null) RO_DB.PrevTreatmentNone = OralHealthFormRequest.PrevTreatmentNone;
                            if( OralHealthFormRequest.PrevTreatmentAntibiotics != null) RO_DB.PrevTreatmentAntibiotics = OralHealthFormRequest.PrevTreatmentAntibiotics;
                            if( OralHealthFormRequest.PrevTreatmentAnalgesics != null) RO_DB.PrevTreatmentAnalgesics = OralHealthFormRequest.PrevTreatmentAnalgesics;
                            if( OralHealthFormRequest.PrevTreatmentAntifungal != null) RO_DB.PrevTreatmentAntifungal = OralHealthFormRequest.PrevTreatmentAntifungal;
                            if( OralHealthFormRequest.PrevTreatmentOther != null) RO_DB.PrevTreatmentOther = OralHealthFormRequest.PrevTreatmentOther;
                            if( OralHealthFormRequest.MedEffectsBetter != null) RO_DB.MedEffectsBetter = OralHealthFormRequest.MedEffectsBetter;
                            if( OralHealthFormRequest.MedEffectsWorse != null) RO_DB.MedEffectsWorse = OralHealthFormRequest.MedEffectsWorse;
                            if( OralHealthFormRequest.MedEffectsNoChange != null) RO_DB.MedEffectsNoChange = OralHealthFormRequest.MedEffectsNoChange;
                            if( OralHealthFormRequest.MedEffectsNoMeds != null) RO_DB.MedEffectsNoMeds = OralHealthFormRequest.MedEffectsNoMeds;
                            if( OralHealthFormRequest.MedEffectsOther != null) RO_DB.MedEffectsOther = OralHealthFormRequest.MedEffectsOther;
                            if( OralHealthFormRequest.FamMedHistory != null) RO_DB.FamMedHistory = OralHealthFormRequest.FamMedHistory;
                            if( OralHealthFormRequest.LesionDesc1 != null) RO_DB.LesionDesc1 = OralHealthFormRequest.LesionDesc1;
                            if( OralHealthFormRequest.TeethInvolved != null) RO_DB.TeethInvolved = OralHealthFormRequest.TeethInvolved;
                            if( OralHealthFormRequest.TeethInvolvedDesc != null) RO_DB.TeethInvolvedDesc = OralHealthFormRequest.TeethInvolvedDesc;
                            if( OralHealthFormRequest.LesionNatureNone != null) RO_DB.LesionNatureNone = OralHealthFormRequest.LesionNatureNone;
                            if( OralHealthFormRequest.LesionNatureUlcer != null) RO_DB.LesionNatureUlcer = OralHealthFormRequest.LesionNatureUlcer;
                            if( OralHealthFormRequest.LesionNatureNodule != null) RO_DB.LesionNatureNodule = OralHealthFormRequest.LesionNatureNodule;
                            if( OralHealthFormRequest.LesionNaturePedunculated != null) RO_DB.LesionNaturePedunculated = OralHealthFormRequest.LesionNaturePedunculated;
                            if( OralHealthFormRequest.LesionNatureRaised != null) RO_DB.LesionNatureRaised = OralHealthFormRequest.LesionNatureRaised;
                            if( OralHealthFormRequest.LesionNatureFlat != null) RO_DB.LesionNatureFlat = OralHealthFormRequest.LesionNatureFlat;
                            if( OralHealthFormRequest.LesionNaturePlaques != null) RO_DB.LesionNaturePlaques = OralHealthFormRequest.LesionNaturePlaques;
                            if( OralHealthFormRequest.LesionNatureStriations != null) RO_DB.LesionNatureStriations = OralHealthFormRequest.LesionNatureStriations;
                            if( OralHealthFormRequest.LesionNatureOther != null) RO_DB.LesionNatureOther = OralHealthFormRequest.LesionNatureOther;
                            if( OralHealthFormRequest.LesionDesc2 != null) RO_DB.LesionDesc2 = OralHealthFormRequest.LesionDesc2;
                            if( OralHealthFormRequest.LesionColorWhite != null) RO_DB.LesionColorWhite = OralHealthFormRequest.LesionColorWhite;
                            if( OralHealthFormRequest.LesionColorRed != null) RO_DB.LesionColorRed = OralHealthFormRequest.LesionColorRed;
                            if( OralHealthFormRequest.LesionColorRedWhite != null) RO_DB.LesionColorRedWhite = OralHealthFormRequest.LesionColorRedWhite;
                            if( OralHealthFormRequest.LesionColorBlue != null) RO_DB.LesionColorBlue = OralHealthFormRequest.LesionColorBlue;
                            if( OralHealthFormRequest.LesionColorBlack != null) RO_DB.LesionColorBlack = OralHealthFormRequest.LesionColorBlack;
                            if( OralHealthFormRequest.LesionColorOther != null) RO_DB.LesionColorOther = OralHealthFormRequest.LesionColorOther;
                            if( OralHealthFormRequest.WhitePlaquesWipable != null) RO_DB.WhitePlaquesWipable = OralHealthFormRequest.WhitePlaquesWipable;
                            if( OralHealthFormRequest.LesionBordersNone != null) RO_DB.LesionBordersNone = OralHealthFormRequest.LesionBordersNone;
                            if( OralHealthFormRequest.LesionBordersFlat != null) RO_DB.LesionBordersFlat = OralHealthFormRequest.LesionBordersFlat;
                            if( OralHealthFormRequest.LesionBordersRolled != null) RO_DB.LesionBordersRolled = OralHealthFormRequest.LesionBordersRolled;
                            if( OralHealthFormRequest.LesionBordersRaised != null) RO_DB.LesionBordersRaised = OralHealthFormRequest.LesionBordersRaised;
                            if( OralHealthFormRequest.LesionBordersDefined != null) RO_DB.LesionBordersDefined = OralHealthFormRequest.LesionBordersDefined;
                            if( OralHealthFormRequest.LesionBordersDiffused != null) RO_DB.LesionBordersDiffused = OralHealthFormRequest.LesionBordersDiffused;
                            if( OralHealthFormRequest.LesionBordersRugged != null) RO_DB.LesionBordersRugged = OralHealthFormRequest.LesionBordersRugged;
                            if( OralHealthFormRequest.LesionBordersOther != null) RO_DB.LesionBordersOther = OralHealthFormRequest.LesionBordersOther;
                            if( OralHealthFormRequest.LesionTextureSoft != null) RO_DB.LesionTextureSoft = OralHealthFormRequest.LesionTextureSoft;
                            if( OralHealthFormRequest.LesionTextureHard != null) RO_DB.LesionTextureHard = OralHealthFormRequest.LesionTextureHard;
                            if( OralHealthFormRequest.LesionTextureBoneHard != null) RO_DB.LesionTextureBoneHard = OralHealthFormRequest.LesionTextureBoneHard;
                            if( OralHealthFormRequest.LesionTextureOther != null) RO_DB.LesionTextureOther = OralHealthFormRequest.LesionTextureOther;
                            if( OralHealthFormRequest.PalpitationPain != null) RO_DB.PalpitationPain = OralHealthFormRequest.PalpitationPain;
                            if( OralHealthFormRequest.PrevFindings != null) RO_DB.PrevFindings = OralHealthFormRequest.PrevFindings;
                            if( OralHealthFormRequest.CommentsAndAdditInfo != null) RO_DB.CommentsAndAdditInfo = OralHealthFormRequest.CommentsAndAdditInfo;
                            // PostID has no default: when the request carries none, the record's
                            // PostID is left unset, and such a record can never be matched by the
                            // duplicate check.
                            if( OralHealthFormRequest.PostID != null) RO_DB.PostID = OralHealthFormRequest.PostID;
                            
                            UOW3.DbContext.Add<OralHealth.OralHealth>(RO_DB);
                            // Saved before the broadcast and audit below, which use the new
                            // record's DocumentID and OralHealthID.
                            UOW3.SaveChanges();

                            _Log.Info("OralHealthFormController RESTAPI POST : Post() : (OralHealth Created)");
                            // Broadcasts to all clients with the tag "Referral" and the document
                            // ID as the value.
                            hub.Clients.All.UpdateReview("Referral", RO_DB.DocumentID.ToString());
                        }

                        // The plugin entry reuses the site, patient and referral values copied out
                        // of the core scope, and names the plugin in ObjectAddtnl.
                        Bus.AuditEntry(new AuditParams()
                        {
                            Action = "Create",
                            Source = "RESTApi",
                            CUID = AuthorizedUser.UserID,
                            CUUsername = AuthorizedUser.UserName,
                            SiteID = siteID,
                            SiteName = siteName,
                            PatientID = patientID,
                            PatientVisibleID = patientVisID,
                            ReferralID = referralID,
                            ReferralVisibleID = referralSecID,
                            ObjectType = "Plugin",
                            ObjectID = RO_DB.OralHealthID,
                            ObjectAddtnl = "FormPlugin_OralHealth"
                        });

                        // The response is built from the saved record, the same way as for the
                        // duplicate path.
                        response = new OHRACResponse.OralHealthFormResponse(RO_DB);
                    }
                }
                
                // Started on every path that reaches this point, including 401 and 400, but it
                // returns at once unless a referral was created. It runs after the action may
                // already have returned; exceptions thrown inside it are not caught by the catch
                // block below.
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    if (referral == null) return;
                    _Log.Info("OralHealthFormController RESTAPI POST : Post() : Sending SMS in another thread");
                    // The notification request names the event type, the new referral's ID and the
                    // caller's token for the notification service.
                    SecondOpinion.ws.utility.NotificationsRequest notificationReg = new SecondOpinion.ws.utility.NotificationsRequest();
                    notificationReg.Type = "ReferralReady";
                    notificationReg.ObjectID = referral.ReferralID;
                    notificationReg.AuthToken = AuthToken;
                    SecondOpinion.ws.utility notificationWS = new SecondOpinion.ws.utility();
                    // Logs only whether sendNotifications reported success; a failed send does not
                    // change the response already returned.
                    _Log.Info("OralHealthFormController RESTAPI POST : Post() : Sending SMS in another thread " + ( notificationWS.sendNotifications(notificationReg) ? "successful" : "failed" ) );
                });
                // Returns 401 with a null body when the user was not authorized or has no sites,
                // 400 with a null body when validation failed, and 200 with the new form record
                // otherwise.
                return Request.CreateResponse<OHRACResponse.OralHealthFormResponse>(statusCode, response);
            }
            catch (Exception e)
            {
                // The full exception text goes only to the log; the client receives a fixed
                // message with status 500.
                _Log.Info("OralHealthFormController RESTAPI POST : Post() : Exception=" + e.ToString());
                return Request.CreateResponse<string>(HttpStatusCode.InternalServerError, "An error occurred while processing the request.");
            }
        
        }

        

        /// <summary>
        /// Checks four required fields and logs every failure, not just the first; any failure
        /// gives BadRequest, otherwise OK. For example, an empty Patient_VisibleID together with
        /// urgency 0 writes two log lines and returns BadRequest.
        /// </summary>
        private System.Net.HttpStatusCode checkRequired(OHRACRequest.OralHealthFormRequest OralHealthFormRequest) {
            bool requiredFailure = false;
            // Fixed threshold parsed from a string on each call; a DOB must be strictly later than
            // it, so a default, unset DateTime fails the check below.
            DateTime epochDate = DateTime.Parse("1/1/1000");
            if (String.IsNullOrEmpty(OralHealthFormRequest.Patient_VisibleID))
            {
                _Log.Info("OralHealthFormController RESTAPI POST : checkRequired() : BadRequest : Patient_VisibleID is null or empty");
                requiredFailure = true;
            }

            if ( OralHealthFormRequest.Patient_DOB <= epochDate )
            {
                _Log.Info("OralHealthFormController RESTAPI POST : checkRequired() : BadRequest : Patient_DOB is <= epochDate");
                requiredFailure = true;
            }

            if (String.IsNullOrEmpty(OralHealthFormRequest.Referral_Summary))
            {
                _Log.Info("OralHealthFormController RESTAPI POST : checkRequired() : BadRequest : Referral_Summary is null or empty");
                requiredFailure = true;
            }

            // Urgency must be positive; zero or negative values fail.
            if (OralHealthFormRequest.Referral_Urgency <= 0)
            {
                _Log.Info("OralHealthFormController RESTAPI POST : checkRequired() : BadRequest : Referral_Urgency is <= 0");
                requiredFailure = true;
            }

            if(requiredFailure) {
                return HttpStatusCode.BadRequest;
            }

            return HttpStatusCode.OK;
        }
    }
}
