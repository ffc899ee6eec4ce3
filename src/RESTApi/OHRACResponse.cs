/*
 * Turns a stored OralHealth form record into a flat object of public string and int properties,
 * joined with the Document row that has the same DocumentID. The nested OralHealthFormResponse
 * constructor does all the work in one pass. It opens a unit-of-work scope and looks up the
 * document to copy its referral, patient and author IDs. It then closes the scope and copies every
 * form answer from the OralHealth instance field by field. The outer OHRACResponse class only
 * holds this nested type and has no state of its own, and no value is validated or converted on
 * the way.
 */
using System.Data.Entity;
using System.Linq;
using System.Web;

namespace FormPlugin_OralHealth.RESTApi
{
    public class OHRACResponse
    {
        /// <summary>
        /// The parameterless constructor does nothing; creating an OHRACResponse neither creates
        /// nor loads any OralHealthFormResponse.
        /// </summary>
        public OHRACResponse()
        {

        }

        /// <summary>
        /// Each instance is a snapshot taken at construction. Values are assigned once, so later
        /// changes to the OralHealth object or the Document row do not show up here.
        /// </summary>
        public class OralHealthFormResponse 
        {
            /// <summary>
            /// o must not be null: its DocumentID is read by the lookup and its other members are
            /// read unconditionally afterwards, so a null argument ends in a
            /// NullReferenceException. The document lookup and the form copy are independent; a
            /// missing document only leaves the four ID properties at 0.
            /// </summary>
            public OralHealthFormResponse(OralHealth o)
            {
                // The scope wraps the document lookup and the reads of the related Referral,
                // Patient and Author, so all of these happen before the scope is disposed at the
                // closing brace; moving those reads below the using block would run them after
                // disposal.
                using (var uow = new SecondOpinion.UnitOfWorkScope())
                {
                    // ToList loads the Documents set into memory first, so Where and
                    // FirstOrDefault run as LINQ to Objects over the loaded list rather than
                    // inside the database query. FirstOrDefault yields null when no document has
                    // o.DocumentID, and the first match if several share it.
                    var doc = uow.DbContext.Documents.ToList().Where(d => d.DocumentID == o.DocumentID).FirstOrDefault();
                    // With no matching document this block is skipped, and DocumentID, ReferralID,
                    // PatientID and Author_UserID keep the int default of 0. A caller seeing 0
                    // therefore cannot tell a missing document from a stored 0.
                    if (doc != null)
                    {
                        // The filter above guarantees this equals o.DocumentID, but it is only
                        // assigned when a match exists.
                        this.DocumentID = doc.DocumentID;
                        // These three IDs are read from the document's related Referral, Patient
                        // and Author objects, not from o.
                        this.ReferralID = doc.Referral.ReferralID;
                        this.PatientID = doc.Patient.PatientID;
                        this.Author_UserID = doc.Author.UserID;
                    }
                }

                // From here every value is assigned straight from the same-named member of o with
                // no trimming, parsing or defaulting: a null stays null and an empty string stays
                // empty. These assignments run whether or not the document was found.
                this.FormType = o.FormType;
                this.Occupation = o.Occupation;
                this.MaritalStatus = o.MaritalStatus;
                this.ChildrenCount = o.ChildrenCount;
                this.AlcoholConsumption = o.AlcoholConsumption;
                this.Smoker = o.Smoker;
                this.SmokerType = o.SmokerType;
                this.SmokerDuration = o.SmokerDuration;
                this.HIVStatus = o.HIVStatus;
                this.OnHaart = o.OnHaart;
                this.HistoryOfTB = o.HistoryOfTB;
                // ifHistoryOfTB keeps its lower-case spelling on both sides; renaming it here
                // would change the member name callers see.
                this.ifHistoryOfTB = o.ifHistoryOfTB;
                this.MedHistNone = o.MedHistNone;
                this.MedHistHTN = o.MedHistHTN;
                this.MedHistHeartAttackSurgery = o.MedHistHeartAttackSurgery;
                this.MedHistDiabetic = o.MedHistDiabetic;
                this.MedHistHeartMurmur = o.MedHistHeartMurmur;
                this.MedHistCancer = o.MedHistCancer;
                this.MedHistHepatitis = o.MedHistHepatitis;
                this.MedHistRenalDisease = o.MedHistRenalDisease;
                this.MedHistOther = o.MedHistOther;
                this.MedHistMeds = o.MedHistMeds;
                this.MedHistAllergies = o.MedHistAllergies;
                this.ComplaintPain = o.ComplaintPain;
                this.ComplaintSwelling = o.ComplaintSwelling;
                this.ComplaintGrowth = o.ComplaintGrowth;
                this.ComplaintBleeding = o.ComplaintBleeding;
                this.ComplaintPus = o.ComplaintPus;
                this.ComplaintPaesthesia = o.ComplaintPaesthesia;
                this.ComplaintItching = o.ComplaintItching;
                this.ComplaintBurning = o.ComplaintBurning;
                this.ComplaintOther = o.ComplaintOther;
                this.ComplaintDuration = o.ComplaintDuration;
                this.HadLesionBefore = o.HadLesionBefore;
                this.PainNatureNone = o.PainNatureNone;
                this.PainNatureSharpStabbing = o.PainNatureSharpStabbing;
                this.PainNatureDullAche = o.PainNatureDullAche;
                this.PainNatureContinuous = o.PainNatureContinuous;
                this.PainNatureIntermittent = o.PainNatureIntermittent;
                this.PainNatureMild = o.PainNatureMild;
                this.PainNatureModerate = o.PainNatureModerate;
                this.PainNatureSevere = o.PainNatureSevere;
                this.PainNatureOther = o.PainNatureOther;
                this.PrevTreatmentNone = o.PrevTreatmentNone;
                this.PrevTreatmentAntibiotics = o.PrevTreatmentAntibiotics;
                this.PrevTreatmentAnalgesics = o.PrevTreatmentAnalgesics;
                this.PrevTreatmentAntifungal = o.PrevTreatmentAntifungal;
                this.PrevTreatmentOther = o.PrevTreatmentOther;
                this.MedEffectsBetter = o.MedEffectsBetter;
                this.MedEffectsWorse = o.MedEffectsWorse;
                this.MedEffectsNoChange = o.MedEffectsNoChange;
                this.MedEffectsNoMeds = o.MedEffectsNoMeds;
                this.MedEffectsOther = o.MedEffectsOther;
                this.FamMedHistory = o.FamMedHistory;
                this.LesionDesc1 = o.LesionDesc1;
                this.TeethInvolved = o.TeethInvolved;
                this.TeethInvolvedDesc = o.TeethInvolvedDesc;
                this.LesionNatureNone = o.LesionNatureNone;
                this.LesionNatureUlcer = o.LesionNatureUlcer;
                this.LesionNatureNodule = o.LesionNatureNodule;
                this.LesionNaturePedunculated = o.LesionNaturePedunculated;
                this.LesionNatureRaised = o.LesionNatureRaised;
                this.LesionNatureFlat = o.LesionNatureFlat;
                this.LesionNaturePlaques = o.LesionNaturePlaques;
                this.LesionNatureStriations = o.LesionNatureStriations;
                this.LesionNatureOther = o.LesionNatureOther;
                this.LesionDesc2 = o.LesionDesc2;
                this.LesionColorWhite = o.LesionColorWhite;
                this.LesionColorRed = o.LesionColorRed;
                this.LesionColorRedWhite = o.LesionColorRedWhite;
                this.LesionColorBlue = o.LesionColorBlue;
                this.LesionColorBlack = o.LesionColorBlack;
                this.LesionColorOther = o.LesionColorOther;
                this.WhitePlaquesWipable = o.WhitePlaquesWipable;
                this.LesionBordersNone = o.LesionBordersNone;
                this.LesionBordersFlat = o.LesionBordersFlat;
                this.LesionBordersRolled = o.LesionBordersRolled;
                this.LesionBordersRaised = o.LesionBordersRaised;
                this.LesionBordersDefined = o.LesionBordersDefined;
                this.LesionBordersDiffused = o.LesionBordersDiffused;
                this.LesionBordersRugged = o.LesionBordersRugged;
                this.LesionBordersOther = o.LesionBordersOther;
                this.LesionTextureSoft = o.LesionTextureSoft;
                this.LesionTextureHard = o.LesionTextureHard;
                this.LesionTextureBoneHard = o.LesionTextureBoneHard;
                this.LesionTextureOther = o.LesionTextureOther;
                this.PalpitationPain = o.PalpitationPain;
                this.PrevFindings = o.PrevFindings;
                this.CommentsAndAdditInfo = o.CommentsAndAdditInfo;
            }

            /// <summary>
            /// Zero unless the constructor found a Document with the form's DocumentID.
            /// </summary>
            public int DocumentID
            {
                get;
                set;
            }

            /// <summary>
            /// Read from the matched document's Referral; 0 when no document matched.
            /// </summary>
            public int ReferralID
            {
                get; set;
            }

            /// <summary>
            /// Taken from the matched document's Patient, and like the other ID properties it keeps
            /// 0 when the lookup finds nothing.
            /// </summary>
            public int PatientID
            {
                get; set;
            }

            /// <summary>
            /// UserID of the matched document's Author. The setter is public, so the value can be
            /// overwritten after construction with no check against the document.
            /// </summary>
            public int Author_UserID
            {
                get; set;
            }

            /// <summary>
            /// FormType and every property below are strings copied from the OralHealth member of
            /// the same name. None has a default here, so each is null unless o supplied a value.
            /// </summary>
            public string FormType
            {
                get; set;
            }

            public string Occupation
            {
                get; set;
            }

            public string MaritalStatus
            {
                get; set;
            }

            /// <summary>
            /// ChildrenCount is a string, not a number: it carries whatever text the form holds and
            /// may be null or non-numeric, so callers must parse it themselves.
            /// </summary>
            public string ChildrenCount
            {
                get; set;
            }

            public string AlcoholConsumption
            {
                get; set;
            }

            /// <summary>
            /// Smoker, SmokerType and SmokerDuration are copied independently; nothing ties
            /// SmokerType or SmokerDuration to the value of Smoker.
            /// </summary>
            public string Smoker
            {
                get; set;
            }

            public string SmokerType
            {
                get; set;
            }

            public string SmokerDuration
            {
                get; set;
            }

            /// <summary>
            /// HIVStatus and OnHaart are separate strings, and the constructor does not check one
            /// against the other.
            /// </summary>
            public string HIVStatus
            {
                get; set;
            }

            public string OnHaart
            {
                get; set;
            }

            public string HistoryOfTB
            {
                get; set;
            }

            public string ifHistoryOfTB
            {
                get; set;
            }

            /// <summary>
            /// The MedHist values are separate strings, one per option. A None answer and specific
            /// conditions can therefore be present together; nothing here makes them exclusive.
            /// </summary>
            public string MedHistNone
            {
                get; set;
            }

            public string MedHistHTN
            {
                get; set;
            }

            public string MedHistHeartAttackSurgery
            {
                get; set;
            }

            public string MedHistDiabetic
            {
                get; set;
            }

            public string MedHistHeartMurmur
            {
                get; set;
            }

            public string MedHistCancer
            {
                get; set;
            }

            public string MedHistHepatitis
            {
                get; set;
            }

            public string MedHistRenalDisease
            {
                get; set;
            }

            public string MedHistOther
            {
                get; set;
            }

            public string MedHistMeds
            {
                get; set;
            }

            public string MedHistAllergies
            {
                get; set;
            }

            /// <summary>
            /// Each complaint is its own string. ComplaintDuration is copied on its own and is not
            /// tied to which complaint is set.
            /// </summary>
            public string ComplaintPain
            {
                get; set;
            }

            public string ComplaintSwelling
            {
                get; set;
            }

            public string ComplaintGrowth
            {
                get; set;
            }

            public string ComplaintBleeding
            {
                get; set;
            }

            public string ComplaintPus
            {
                get; set;
            }

            public string ComplaintPaesthesia
            {
                get; set;
            }

            public string ComplaintItching
            {
                get; set;
            }

            public string ComplaintBurning
            {
                get; set;
            }

            public string ComplaintOther
            {
                get; set;
            }

            public string ComplaintDuration
            {
                get; set;
            }

            public string HadLesionBefore
            {
                get; set;
            }

            /// <summary>
            /// The PainNature group holds both kinds of pain and levels of severity as separate
            /// strings. Several or none can hold values at once, and PainNatureNone is not enforced
            /// against the rest.
            /// </summary>
            public string PainNatureNone
            {
                get; set;
            }

            public string PainNatureSharpStabbing
            {
                get; set;
            }

            public string PainNatureDullAche
            {
                get; set;
            }

            public string PainNatureContinuous
            {
                get; set;
            }

            public string PainNatureIntermittent
            {
                get; set;
            }

            public string PainNatureMild
            {
                get; set;
            }

            public string PainNatureModerate
            {
                get; set;
            }

            public string PainNatureSevere
            {
                get; set;
            }

            public string PainNatureOther
            {
                get; set;
            }

            /// <summary>
            /// As with MedHist, PrevTreatmentNone and the specific treatments are copied side by
            /// side with no exclusivity rule.
            /// </summary>
            public string PrevTreatmentNone
            {
                get; set;
            }

            public string PrevTreatmentAntibiotics
            {
                get; set;
            }

            public string PrevTreatmentAnalgesics
            {
                get; set;
            }

            public string PrevTreatmentAntifungal
            {
                get; set;
            }

            public string PrevTreatmentOther
            {
                get; set;
            }

            /// <summary>
            /// Each MedEffects option is copied on its own, so more than one outcome, or none, may
            /// be present.
            /// </summary>
            public string MedEffectsBetter
            {
                get; set;
            }

            public string MedEffectsWorse
            {
                get; set;
            }

            public string MedEffectsNoChange
            {
                get; set;
            }

            public string MedEffectsNoMeds
            {
                get; set;
            }

            public string MedEffectsOther
            {
                get; set;
            }

            public string FamMedHistory
            {
                get; set;
            }

            /// <summary>
            /// LesionDesc1 and LesionDesc2 are two distinct free-text members copied from the
            /// matching members of o; neither is derived from the other.
            /// </summary>
            public string LesionDesc1
            {
                get; set;
            }

            public string TeethInvolved
            {
                get; set;
            }

            public string TeethInvolvedDesc
            {
                get; set;
            }

            /// <summary>
            /// LesionNature options, like the other option groups, are independent strings with no
            /// check between None and the rest.
            /// </summary>
            public string LesionNatureNone
            {
                get; set;
            }

            public string LesionNatureUlcer
            {
                get; set;
            }

            public string LesionNatureNodule
            {
                get; set;
            }

            public string LesionNaturePedunculated
            {
                get; set;
            }

            public string LesionNatureRaised
            {
                get; set;
            }

            public string LesionNatureFlat
            {
                get; set;
            }

            public string LesionNaturePlaques
            {
                get; set;
            }

            public string LesionNatureStriations
            {
                get; set;
            }

            public string LesionNatureOther
            {
                get; set;
            }

            public string LesionDesc2
            {
                get; set;
            }

            public string LesionColorWhite
            {
                get; set;
            }

            public string LesionColorRed
            {
                get; set;
            }

            /// <summary>
            /// LesionColorRedWhite is its own member, not a value computed from LesionColorRed and
            /// LesionColorWhite.
            /// </summary>
            public string LesionColorRedWhite
            {
                get; set;
            }

            public string LesionColorBlue
            {
                get; set;
            }

            public string LesionColorBlack
            {
                get; set;
            }

            public string LesionColorOther
            {
                get; set;
            }

            /// <summary>
            /// WhitePlaquesWipable is copied whatever the colour values say; it is not cleared when
            /// LesionColorWhite is empty.
            /// </summary>
            public string WhitePlaquesWipable
            {
                get; set;
            }

            /// <summary>
            /// Border options are copied one by one, so combinations such as Defined with Diffused
            /// pass through as stored.
            /// </summary>
            public string LesionBordersNone
            {
                get; set;
            }

            public string LesionBordersFlat
            {
                get; set;
            }

            public string LesionBordersRolled
            {
                get; set;
            }

            public string LesionBordersRaised
            {
                get; set;
            }

            public string LesionBordersDefined
            {
                get; set;
            }

            public string LesionBordersDiffused
            {
                get; set;
            }

            public string LesionBordersRugged
            {
                get; set;
            }

            public string LesionBordersOther
            {
                get; set;
            }

            /// <summary>
            /// Texture options are independent strings; more than one may hold a value.
            /// </summary>
            public string LesionTextureSoft
            {
                get; set;
            }

            public string LesionTextureHard
            {
                get; set;
            }

            public string LesionTextureBoneHard
            {
                get; set;
            }

            public string LesionTextureOther
            {
                get; set;
            }

            /// <summary>
            /// PalpitationPain is copied under this spelling as it stands on OralHealth.
            /// </summary>
            public string PalpitationPain
            {
                get; set;
            }

            public string PrevFindings
            {
                get; set;
            }

            /// <summary>
            /// CommentsAndAdditInfo is the last value the constructor copies. Any property added to
            /// this class needs a matching assignment in the constructor, or it stays at its
            /// default.
            /// </summary>
            public string CommentsAndAdditInfo
            {
                get; set;
            }
        }
    }
}
