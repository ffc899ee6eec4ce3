/*
 * Posts JSON to the plug-in's /api/OralHealthForm endpoint through Site.Post and checks the status
 * and reply, the OralHealth row stored under the request's PostID and the form page rendered for
 * the new document. Each request gets a fresh PostID and mostly a VisibleID of its own, so rows
 * from earlier runs do not match. The assembly attribute makes xUnit run the project's test
 * classes one at a time against the shared site, database and log.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FormPlugin_OralHealth.Tests
{
    public class RestApiTests
    {
        /// <summary>
        /// Only the required fields, which the endpoint accepts on their own; callers add or
        /// overwrite fields before posting.
        /// </summary>
        static JObject Request(string visibleID)
        {
            return new JObject
            {
                ["PostID"] = Guid.NewGuid().ToString(),
                ["DateTime"] = "2026-12-01T10:00:00",
                ["Patient_VisibleID"] = visibleID,
                ["Patient_DOB"] = "1990-02-03",
                ["Patient_Gender"] = "F",
                ["Referral_Summary"] = "Ulcer on the tongue",
                ["Referral_Body"] = "Painful ulcer for two weeks",
                ["Referral_Urgency"] = 2,
            };
        }

        static int Rows(string postID)
        {
            using (var scope = new UnitOfWorkScope())
            {
                return scope.DbContext.OralHealths.Where(o => o.PostID == postID).ToList().Count;
            }
        }

        [Fact]
        public async Task PostWithUnknownTokenIsUnauthorized()
        {
            var request = Request("P-" + Guid.NewGuid());
            var reply = await Site.Post(request, "unknown");
            Assert.Equal(HttpStatusCode.Unauthorized, reply.Item1);
            Assert.Equal(0, Rows((string)request["PostID"]));
        }

        [Fact]
        public async Task PostCreatesPatientReferralDocumentAndForm()
        {
            var visibleID = "P-" + Guid.NewGuid();
            var request = Request(visibleID);
            request["Patient_FirstName"] = "Lesedi";
            request["Patient_LastName"] = "Kgosi";
            request["Occupation"] = "Miner";
            request["Smoker"] = "Yes";
            // The text holds a colon of its own, yet the edit box later drops only the leading
            // "Other: ".
            request["MedHistOther"] = "Other: Asthma, inhaler at 08:00";
            // Characters that must be escaped in HTML; the read view shows them encoded.
            request["Referral_Body"] = "Painful ulcer <1 cm & tender";
            var reply = await Site.Post(request);

            Assert.Equal(HttpStatusCode.OK, reply.Item1);
            var body = reply.Item2;
            Assert.True((int)body["DocumentID"] > 0 && (int)body["ReferralID"] > 0 && (int)body["PatientID"] > 0);
            Assert.Equal(1, (int)body["Author_UserID"]);
            Assert.Equal("Miner", (string)body["Occupation"]);
            // FormType was not sent and comes back "", unlike the page's new form, which defaults
            // to New.
            Assert.Equal("", (string)body["FormType"]);

            OralHealth row;
            var postID = (string)request["PostID"];
            using (var scope = new UnitOfWorkScope())
            {
                row = scope.DbContext.OralHealths.Where(o => o.PostID == postID).FirstOrDefault();
            }
            Assert.Equal((int)body["DocumentID"], row.DocumentID);
            Assert.Equal("Yes", row.Smoker);
            Assert.Equal("Other: Asthma, inhaler at 08:00", row.MedHistOther);
            // Strings not in the request are stored as "", not null.
            Assert.Equal("", row.ComplaintPain);
            Assert.Equal("", row.CommentsAndAdditInfo);

            var form = await FormPage.Open("&ObjectID=" + row.DocumentID);
            Assert.Contains("Lesedi Kgosi (" + visibleID + "), born 1990-02-03", form.Html);
            Assert.Contains(">Painful ulcer &lt;1 cm &amp; tender</span>", form.Html);
            Assert.Equal("Asthma, inhaler at 08:00", (await form.Click("btnEdit")).Value("txtMHOther"));

            // The notification and dashboard lines are read only after half a second, so they need
            // not be logged before the reply arrives.
            Thread.Sleep(500);
            var log = Site.Log();
            Assert.Contains("Notification ReferralReady for object " + body["ReferralID"], log);
            // The stub logs the row as an anonymous object, whose ToString starts with "{
            // ReferralID = ".
            Assert.Contains("Dashboard row for tabWRIHC of user nurse: { ReferralID = " + body["ReferralID"], log);
        }

        [Fact]
        public async Task PatientKnownToTheLookupTakesItsNameAndDateOfBirth()
        {
            // A VisibleID known to the patient lookup: its name and date of birth replace the
            // request's.
            var reply = await Site.Post(Request("123456789"));
            var form = await FormPage.Open("&ObjectID=" + reply.Item2["DocumentID"]);
            Assert.Contains("Kagiso Molefe (123456789), born 1980-05-17", form.Html);
        }

        [Fact]
        public async Task PatientWithoutNamesIsAnonymous()
        {
            var visibleID = "P-" + Guid.NewGuid();
            var request = Request(visibleID);
            // A first name without a last name shows as Anonymous; the two spaces after "Patient:"
            // are part of the page text.
            request["Patient_FirstName"] = "Only";
            var reply = await Site.Post(request);
            var form = await FormPage.Open("&ObjectID=" + reply.Item2["DocumentID"]);
            Assert.Contains("Patient:  Anonymous (" + visibleID + ")", form.Html);
        }

        [Fact]
        public async Task SecondPostWithTheSamePostIDRepliesWithTheStoredForm()
        {
            var request = Request("P-" + Guid.NewGuid());
            request["Occupation"] = "Nurse";
            var first = await Site.Post(request);
            request["Occupation"] = "Changed";
            // Same PostID, changed field: the reply is the stored form, so Occupation keeps its
            // first value and no second row is made.
            var second = await Site.Post(request);

            Assert.Equal(HttpStatusCode.OK, second.Item1);
            Assert.Equal((int)first.Item2["DocumentID"], (int)second.Item2["DocumentID"]);
            Assert.Equal((int)first.Item2["ReferralID"], (int)second.Item2["ReferralID"]);
            Assert.Equal("Nurse", (string)second.Item2["Occupation"]);
            Assert.Equal(1, Rows((string)request["PostID"]));
        }

        /// <summary>
        /// Each case blanks or spoils one required field; a very early birth date and urgency 0
        /// count as missing, the latter sent as a string.
        /// </summary>
        [Theory]
        [InlineData("Patient_VisibleID", "")]
        [InlineData("Patient_DOB", "1000-01-01")]
        [InlineData("Referral_Summary", "")]
        [InlineData("Referral_Urgency", "0")]
        public async Task MissingRequiredFieldIsABadRequest(string field, string value)
        {
            var request = Request("P-" + Guid.NewGuid());
            request[field] = value;
            var reply = await Site.Post(request);
            Assert.Equal(HttpStatusCode.BadRequest, reply.Item1);
            Assert.Equal(0, Rows((string)request["PostID"]));
        }

        [Fact]
        public async Task SelectValueOutsideTheOptionsIsKeptInEdit()
        {
            var request = Request("P-" + Guid.NewGuid());
            request["SmokerType"] = "Hookah";
            request["MaritalStatus"] = "Cohabiting";
            var reply = await Site.Post(request);
            var read = await FormPage.Open("&ObjectID=" + reply.Item2["DocumentID"]);
            Assert.Equal("Cohabiting", read.Label("lblMaritalStatus"));
            var edit = await read.Click("btnEdit");
            Assert.Equal("Hookah", edit.Value("ddlSmokerType"));
            // Parse reports the option marked selected or, when none is, the first one, so Single
            // here is one of those two.
            Assert.Equal("Single", edit.Value("ddlMaritalStatus"));
        }
    }
}
