<%@ Application Language="C#" %>
<%-- Example host site: the Web API route, the log, and the seed of the host stand-in's data. --%>
<script runat="server">
    void Application_Start(object sender, EventArgs e)
    {
        log4net.Config.XmlConfigurator.Configure();
        System.Web.Http.GlobalConfiguration.Configure(config =>
        {
            System.Web.Http.HttpRouteCollectionExtensions.MapHttpRoute(config.Routes, "DefaultApi", "api/{controller}");
            // SignalR's Owin-typed classes cannot load here (Owin is not served): skip them when looking for controllers.
            config.Services.Replace(typeof(System.Web.Http.Dispatcher.IHttpControllerTypeResolver),
                new System.Web.Http.Dispatcher.DefaultHttpControllerTypeResolver(IsController));
        });
        Seed();
    }

    static bool IsController(Type t)
    {
        try
        {
            return t.IsClass && t.IsVisible && !t.IsAbstract && t.Name.EndsWith("Controller")
                && typeof(System.Web.Http.Controllers.IHttpController).IsAssignableFrom(t);
        }
        catch (TypeLoadException)
        {
            return false;
        }
    }

    static void Seed()
    {
        var db = new SecondOpinion.UnitOfWorkScope().DbContext;
        var site = db.Add(new SecondOpinion.Site { Name = "Gaborone Clinic" });
        var user = db.Add(new SecondOpinion.User { UserName = "nurse", AuthToken = System.Configuration.ConfigurationManager.AppSettings["AuthToken"] });
        user.Sites.Add(site);
        var patient = db.Add(new SecondOpinion.Patient { Site = site, Author = user, VisibleID = "P-1001", FirstName = "Neo", LastName = "Dube", Gender = "F",
            DateOfBirth = new DateTime(1985, 3, 4), CreatedDt = DateTime.Now, UpdatedDt = DateTime.Now });
        db.Add(new SecondOpinion.Referral { Patient = patient, Author = user, SecondaryID = "R-1", Summary = "Oral lesion", Body = "Suspected oral candidiasis",
            Urgency = 2, Ready = true, CreatedDt = DateTime.Now, UpdatedDt = DateTime.Now });
        db.Add(new SecondOpinion.ePatientLookup { OMANGID = "123456789", PatientName = "Kagiso T Molefe", FacilityNumber = "F-77", DOB = new DateTime(1980, 5, 17) });
        foreach (var group in new[] { "tabWRIHC", "tabWRATM", "tabUR" })
        {
            db.Add(new SecondOpinion.SigRConnection { ConnectionId = Guid.NewGuid().ToString(), DashGroup = group, User = user });
        }
    }
</script>
