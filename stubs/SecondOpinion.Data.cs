// Stand-in for the host application's data (namespace SecondOpinion): the entities and lists that the
// plug-in reads, kept in memory for the life of the process. Not the host's own code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace SecondOpinion
{
    public enum IDType { Patient, Referral, Document }

    public class Site
    {
        public int SiteID { get; set; }
        public string Name { get; set; }
        public ICollection<Patient> Patients { get; } = new List<Patient>();
    }

    public class User
    {
        public int UserID { get; set; }
        public string UserName { get; set; }
        public string AuthToken { get; set; }
        public bool RestrictedSpecialist { get; set; }
        public ICollection<Site> Sites { get; } = new List<Site>();
    }

    public class Doctor
    {
        public User User { get; set; }
    }

    public class Patient
    {
        public int PatientID { get; set; }
        public string VisibleID { get; set; }
        public string SPatientID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public DateTime DateOfBirth { get; set; }
        public string Gender { get; set; }
        public Site Site { get; set; }
        public User Author { get; set; }
        public DateTime CreatedDt { get; set; }
        public DateTime UpdatedDt { get; set; }
    }

    public class Specialty
    {
        public int SpecialtyID { get; set; }
        public string Name { get; set; }
        public DateTime CreatedDt { get; set; }
        public DateTime UpdatedDt { get; set; }
        public ICollection<Doctor> Doctors { get; } = new List<Doctor>();
    }

    public class Referral
    {
        public int ReferralID { get; set; }
        public string SecondaryID { get; set; }
        public string Summary { get; set; }
        public string Body { get; set; }
        public int Urgency { get; set; }
        public string ClinicLocation { get; set; }
        public bool Ready { get; set; }
        public bool isPublic { get; set; }
        public User Author { get; set; }
        public Patient Patient { get; set; }
        public Specialty Specialty { get; set; }
        public DateTime CreatedDt { get; set; }
        public DateTime UpdatedDt { get; set; }
        public ICollection<Doctor> Doctors { get; } = new List<Doctor>();
    }

    public class PAssembly
    {
        public int PAssemblyID { get; set; }
        public string DLL { get; set; }
        public string Namespece { get; set; }
        public string DbContextClass { get; set; }
        public string FormClass { get; set; }
        public ICollection<PRelationship> Relationships { get; } = new List<PRelationship>();
    }

    public class PRelationship
    {
        public string Table1 { get; set; }
        public string Table1Field { get; set; }
        public string Table2 { get; set; }
        public string Table2Field { get; set; }
    }

    public class DocumentType
    {
        public int DocumentTypeID { get; set; }
        public string Name { get; set; }
        public string GUID { get; set; }
        public string ViewPageName { get; set; }
        public string LargeIcon { get; set; }
        public string ParentIDType { get; set; }
        public bool isPlugin { get; set; }
        public PAssembly PAssembly { get; set; }
        public DateTime CreatedDt { get; set; }
        public DateTime UpdatedDt { get; set; }
    }

    public class Document
    {
        public int DocumentID { get; set; }
        public string FileName { get; set; }
        public string Description { get; set; }
        public User Author { get; set; }
        public Patient Patient { get; set; }
        public Referral Referral { get; set; }
        public DocumentType DocumentType { get; set; }
        public DateTime CreatedDt { get; set; }
        public DateTime UpdatedDt { get; set; }
        public ICollection<Comment> Comments { get; } = new List<Comment>();
    }

    public class Comment
    {
        public int CommentID { get; set; }
        public string Body { get; set; }
        public Document Document { get; set; }
    }

    public class ePatientLookup
    {
        public int ePatientLookupID { get; set; }
        public string OMANGID { get; set; }
        public string PatientName { get; set; }
        public string FacilityNumber { get; set; }
        public DateTime DOB { get; set; }
    }

    public class SigRConnection
    {
        public int SigRConnectionID { get; set; }
        public string ConnectionId { get; set; }
        public string DashGroup { get; set; }
        public User User { get; set; }
    }

    /// <summary>The host's data, one set of lists for the whole process.</summary>
    public class SecondOpinionDbContext
    {
        static readonly Dictionary<Type, IList> Tables = new Dictionary<Type, IList>();
        static readonly Dictionary<Type, int> LastIDs = new Dictionary<Type, int>();

        static List<T> Table<T>()
        {
            lock (Tables)
            {
                IList table;
                if (!Tables.TryGetValue(typeof(T), out table))
                {
                    Tables[typeof(T)] = table = new List<T>();
                }
                return (List<T>)table;
            }
        }

        public List<Site> Sites { get { return Table<Site>(); } }
        public List<User> Users { get { return Table<User>(); } }
        public List<Patient> Patients { get { return Table<Patient>(); } }
        public List<Specialty> Specialties { get { return Table<Specialty>(); } }
        public List<Referral> Referrals { get { return Table<Referral>(); } }
        public List<PAssembly> PAssemblys { get { return Table<PAssembly>(); } }
        public List<DocumentType> DocumentTypes { get { return Table<DocumentType>(); } }
        public List<Document> Documents { get { return Table<Document>(); } }
        public List<Comment> Comments { get { return Table<Comment>(); } }
        public List<ePatientLookup> ePatientLookups { get { return Table<ePatientLookup>(); } }
        public List<SigRConnection> SigRConnections { get { return Table<SigRConnection>(); } }

        public T Create<T>() where T : new()
        {
            return new T();
        }

        /// <summary>Stores the entity under the next ID of its type (unless it has one) and links it where it is read.</summary>
        public T Add<T>(T entity)
        {
            lock (Tables)
            {
                var type = entity.GetType();
                var key = type.GetProperty(type.Name + "ID");
                int last;
                LastIDs.TryGetValue(type, out last);
                if ((int)key.GetValue(entity) == 0) key.SetValue(entity, ++last);
                LastIDs[type] = Math.Max(last, (int)key.GetValue(entity));
                Table<T>().Add(entity);
                var patient = entity as Patient;
                if (patient != null && patient.Site != null) patient.Site.Patients.Add(patient);
                var comment = entity as Comment;
                if (comment != null && comment.Document != null) comment.Document.Comments.Add(comment);
            }
            return entity;
        }

        public void Remove<T>(T entity)
        {
            lock (Tables)
            {
                Table<T>().Remove(entity);
                var comment = entity as Comment;
                if (comment != null && comment.Document != null) comment.Document.Comments.Remove(comment);
            }
        }
    }

    public class UnitOfWorkScope : IDisposable
    {
        public SecondOpinionDbContext DbContext { get; } = new SecondOpinionDbContext();

        public void SaveChanges()
        {
        }

        public void Dispose()
        {
        }
    }
}
