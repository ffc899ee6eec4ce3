// Stand-in for the host application's services (namespace SecondOpinion and below): sign-in by auth
// token, the bus with its audit, the dashboard rows, the SignalR hub and the notification service.
// They answer from the in-memory data and write what they do to the log. Not the host's own code.
using System.Linq;
using log4net;
using Microsoft.AspNet.SignalR;

namespace SecondOpinion
{
    public class AuditParams
    {
        public string Action { get; set; }
        public string Source { get; set; }
        public int CUID { get; set; }
        public string CUUsername { get; set; }
        public int SiteID { get; set; }
        public string SiteName { get; set; }
        public int PatientID { get; set; }
        public string PatientVisibleID { get; set; }
        public int ReferralID { get; set; }
        public string ReferralVisibleID { get; set; }
        public string ObjectType { get; set; }
        public int ObjectID { get; set; }
        public string ObjectAddtnl { get; set; }
    }

    public interface ISecondOpinionBus
    {
        ILog Log { get; }
        string SessionName { get; set; }
        void AuditEntry(AuditParams audit);
        bool UserHasAccessToSite(User user, Site site, bool checkRestrictions);
    }

    public class SecondOpinionBus : ISecondOpinionBus
    {
        public static readonly SecondOpinionBus Instance = new SecondOpinionBus();

        public ILog Log { get; } = LogManager.GetLogger("SecondOpinion");

        public string SessionName { get; set; }

        public void AuditEntry(AuditParams a)
        {
            Log.Info(string.Format("Audit: Action={0} Source={1} CUID={2} CUUsername={3} SiteID={4} SiteName={5} PatientID={6} PatientVisibleID={7} ReferralID={8} ReferralVisibleID={9} ObjectType={10} ObjectID={11} ObjectAddtnl={12}",
                a.Action, a.Source, a.CUID, a.CUUsername, a.SiteID, a.SiteName, a.PatientID, a.PatientVisibleID, a.ReferralID, a.ReferralVisibleID, a.ObjectType, a.ObjectID, a.ObjectAddtnl));
        }

        public bool UserHasAccessToSite(User user, Site site, bool checkRestrictions)
        {
            return user != null && site != null && user.Sites.Any(s => s.SiteID == site.SiteID);
        }
    }
}

namespace SecondOpinion.RESTApi.v1
{
    public static class CRAM
    {
        /// <summary>The user whose auth token this is, or null.</summary>
        public static User Auth(string authToken, UnitOfWorkScope scope)
        {
            if (string.IsNullOrEmpty(authToken)) return null;
            return scope.DbContext.Users.FirstOrDefault(u => u.AuthToken == authToken);
        }
    }
}

namespace SecondOpinion.Dashboard
{
    public static class CDM
    {
        public static object newRowForWRIHC(Referral referral, bool highlight, User user)
        {
            return Row("tabWRIHC", referral, user);
        }

        public static object newRowForWRATM_PR_UR(Referral referral, User user)
        {
            return Row("tabWRATM/tabUR", referral, user);
        }

        static object Row(string group, Referral r, User user)
        {
            var row = new { r.ReferralID, r.SecondaryID, r.Summary, r.Urgency, Patient = r.Patient.FirstName + " " + r.Patient.LastName, r.Patient.VisibleID };
            SecondOpinionBus.Instance.Log.Info("Dashboard row for " + group + " of user " + user.UserName + ": " + row);
            return row;
        }
    }
}

namespace SecondOpinion.SignalRHubs
{
    public class ReviewHub : Hub
    {
    }
}

namespace SecondOpinion.ws
{
    public class utility
    {
        public class NotificationsRequest
        {
            public string Type { get; set; }
            public int ObjectID { get; set; }
            public string AuthToken { get; set; }
        }

        public bool sendNotifications(NotificationsRequest request)
        {
            SecondOpinionBus.Instance.Log.Info("Notification " + request.Type + " for object " + request.ObjectID);
            return true;
        }
    }
}
