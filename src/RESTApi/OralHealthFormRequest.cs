/*
 * A plain data holder with only public get/set properties and no logic, so whatever a deserializer
 * or caller puts in is kept exactly as given. Two dates and the urgency are value types and so
 * never hold null. Every other field is a string, so yes/no answers, counts and free text arrive
 * unparsed and unchecked.
 */
using System;

namespace FormPlugin_OralHealth.RESTApi.v1.Access.ContentModel.Request
{
    /// <summary>
    /// The body of the REST POST: the patient and referral it is filed under, the client's PostID
    /// and time, and every field of the form.
    /// </summary>
    public class OralHealthFormRequest
    {
        /// <summary>
        /// The client's ID for the post is kept as a string, and this class checks neither its
        /// format nor its uniqueness.
        /// </summary>
        public string PostID { get; set; }
        /// <summary>
        /// A DateTime cannot be null: a new instance holds DateTime.MinValue until it is set, and
        /// that value can't be told apart from one actually sent.
        /// </summary>
        public DateTime DateTime { get; set; }

        public string Patient_VisibleID { get; set; }
        public string Patient_SecondaryID { get; set; }
        public string Patient_FirstName { get; set; }
        public string Patient_LastName { get; set; }
        /// <summary>
        /// An unset date of birth reads as DateTime.MinValue (0001-01-01), never as null.
        /// </summary>
        public DateTime Patient_DOB { get; set; }
        public string Patient_Gender { get; set; }

        public string Referral_SecondaryID { get; set; }
        public string Referral_Summary { get; set; }
        public string Referral_Body { get; set; }
        /// <summary>
        /// Urgency is an int with no range check here, and it reads 0 when it is not set.
        /// </summary>
        public int Referral_Urgency { get; set; }
        public string Referral_ClinicLocation { get; set; }

        public string FormType { get; set; }
        public string Occupation { get; set; }
        public string MaritalStatus { get; set; }
        /// <summary>
        /// ChildrenCount is a string rather than a number, so "2", "two" or an empty value are all
        /// kept as sent.
        /// </summary>
        public string ChildrenCount { get; set; }
        public string AlcoholConsumption { get; set; }
        public string Smoker { get; set; }
        public string SmokerType { get; set; }
        public string SmokerDuration { get; set; }
        public string HIVStatus { get; set; }
        public string OnHaart { get; set; }
        public string HistoryOfTB { get; set; }
        /// <summary>
        /// HistoryOfTB and ifHistoryOfTB are separate strings, and nothing here ties the second to
        /// the first.
        /// </summary>
        public string ifHistoryOfTB { get; set; }
        /// <summary>
        /// From here the multiple-choice questions are spread over one string per option, named by
        /// a question prefix plus the option (MedHist..., Complaint..., PainNature... and so on).
        /// The class keeps no rule between options, so a None option and another option can both be
        /// set at once.
        /// </summary>
        public string MedHistNone { get; set; }
        public string MedHistHTN { get; set; }
        public string MedHistHeartAttackSurgery { get; set; }
        public string MedHistDiabetic { get; set; }
        public string MedHistHeartMurmur { get; set; }
        public string MedHistCancer { get; set; }
        public string MedHistHepatitis { get; set; }
        public string MedHistRenalDisease { get; set; }
        public string MedHistOther { get; set; }
        public string MedHistMeds { get; set; }
        public string MedHistAllergies { get; set; }
        public string ComplaintPain { get; set; }
        public string ComplaintSwelling { get; set; }
        public string ComplaintGrowth { get; set; }
        public string ComplaintBleeding { get; set; }
        public string ComplaintPus { get; set; }
        public string ComplaintPaesthesia { get; set; }
        public string ComplaintItching { get; set; }
        public string ComplaintBurning { get; set; }
        public string ComplaintOther { get; set; }
        /// <summary>
        /// ComplaintDuration is free text, not a TimeSpan or a count, so a duration stays in
        /// whatever form the client wrote it.
        /// </summary>
        public string ComplaintDuration { get; set; }
        public string HadLesionBefore { get; set; }
        public string PainNatureNone { get; set; }
        public string PainNatureSharpStabbing { get; set; }
        public string PainNatureDullAche { get; set; }
        public string PainNatureContinuous { get; set; }
        public string PainNatureIntermittent { get; set; }
        public string PainNatureMild { get; set; }
        public string PainNatureModerate { get; set; }
        public string PainNatureSevere { get; set; }
        public string PainNatureOther { get; set; }
        public string PrevTreatmentNone { get; set; }
        public string PrevTreatmentAntibiotics { get; set; }
        public string PrevTreatmentAnalgesics { get; set; }
        public string PrevTreatmentAntifungal { get; set; }
        public string PrevTreatmentOther { get; set; }
        public string MedEffectsBetter { get; set; }
        public string MedEffectsWorse { get; set; }
        public string MedEffectsNoChange { get; set; }
        public string MedEffectsNoMeds { get; set; }
        public string MedEffectsOther { get; set; }
        public string FamMedHistory { get; set; }
        /// <summary>
        /// LesionDesc1 and LesionDesc2 are two independent free-text fields, and the class gives
        /// neither any structure.
        /// </summary>
        public string LesionDesc1 { get; set; }
        public string TeethInvolved { get; set; }
        public string TeethInvolvedDesc { get; set; }
        public string LesionNatureNone { get; set; }
        public string LesionNatureUlcer { get; set; }
        public string LesionNatureNodule { get; set; }
        public string LesionNaturePedunculated { get; set; }
        public string LesionNatureRaised { get; set; }
        public string LesionNatureFlat { get; set; }
        public string LesionNaturePlaques { get; set; }
        public string LesionNatureStriations { get; set; }
        public string LesionNatureOther { get; set; }
        public string LesionDesc2 { get; set; }
        public string LesionColorWhite { get; set; }
        public string LesionColorRed { get; set; }
        public string LesionColorRedWhite { get; set; }
        public string LesionColorBlue { get; set; }
        public string LesionColorBlack { get; set; }
        public string LesionColorOther { get; set; }
        /// <summary>
        /// WhitePlaquesWipable stands alone, and no code links it to LesionColorWhite being set.
        /// </summary>
        public string WhitePlaquesWipable { get; set; }
        public string LesionBordersNone { get; set; }
        public string LesionBordersFlat { get; set; }
        public string LesionBordersRolled { get; set; }
        public string LesionBordersRaised { get; set; }
        public string LesionBordersDefined { get; set; }
        public string LesionBordersDiffused { get; set; }
        public string LesionBordersRugged { get; set; }
        public string LesionBordersOther { get; set; }
        public string LesionTextureSoft { get; set; }
        public string LesionTextureHard { get; set; }
        public string LesionTextureBoneHard { get; set; }
        public string LesionTextureOther { get; set; }
        public string PalpitationPain { get; set; }
        public string PrevFindings { get; set; }
        /// <summary>
        /// This is free text like the rest, and an absent value stays null.
        /// </summary>
        public string CommentsAndAdditInfo { get; set; }
    }
}
