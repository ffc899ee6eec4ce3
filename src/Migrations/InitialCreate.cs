namespace FormPlugin_OralHealth.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class InitialCreate : DbMigration
    {
        /// <summary>
        /// This creates the oralhealth table with OralHealthID as an identity primary key, so the
        /// database assigns each new row its key and the caller should not set it. DocumentID is a
        /// required integer, but no foreign key or index is declared on it. Any document number can
        /// therefore be stored, even one that matches no document, and lookups by document scan the table.
        /// Entity Framework records this migration under the Id in the designer file, and its
        /// Target resource holds the model snapshot that later migrations are compared against.
        /// </summary>
        public override void Up()
        {
            // Every column except the key and DocumentID is a nullable string, as the entity's
            // string properties are, so a form saved with unanswered questions may leave them null.
            // Numeric answers such as ChildrenCount are kept as text as well, so the database
            // applies no range or format check to them, and sorting or comparing them works on the
            // text, not on the value. The column names must match the entity's property names
            // exactly, including their spelling and case (ifHistoryOfTB, ComplaintPaesthesia,
            // CommentsAndAdditInfo). Renaming any of them here without renaming the property breaks
            // the mapping.
            CreateTable(
                "oralhealth",
                c => new
                    {
                        OralHealthID = c.Int(nullable: false, identity: true),
                        DocumentID = c.Int(nullable: false),
                        FormType = c.String(),
                        Occupation = c.String(),
                        MaritalStatus = c.String(),
                        ChildrenCount = c.String(),
                        AlcoholConsumption = c.String(),
                        Smoker = c.String(),
                        SmokerType = c.String(),
                        SmokerDuration = c.String(),
                        HIVStatus = c.String(),
                        OnHaart = c.String(),
                        HistoryOfTB = c.String(),
                        ifHistoryOfTB = c.String(),
                        MedHistNone = c.String(),
                        MedHistHTN = c.String(),
                        MedHistHeartAttackSurgery = c.String(),
                        MedHistDiabetic = c.String(),
                        MedHistHeartMurmur = c.String(),
                        MedHistCancer = c.String(),
                        MedHistHepatitis = c.String(),
                        MedHistRenalDisease = c.String(),
                        MedHistOther = c.String(),
                        MedHistMeds = c.String(),
                        MedHistAllergies = c.String(),
                        ComplaintPain = c.String(),
                        ComplaintSwelling = c.String(),
                        ComplaintGrowth = c.String(),
                        ComplaintBleeding = c.String(),
                        ComplaintPus = c.String(),
                        ComplaintPaesthesia = c.String(),
                        ComplaintItching = c.String(),
                        ComplaintBurning = c.String(),
                        ComplaintOther = c.String(),
                        ComplaintDuration = c.String(),
                        HadLesionBefore = c.String(),
                        PainNatureNone = c.String(),
                        PainNatureSharpStabbing = c.String(),
                        PainNatureDullAche = c.String(),
                        PainNatureContinuous = c.String(),
                        PainNatureIntermittent = c.String(),
                        PainNatureMild = c.String(),
                        PainNatureModerate = c.String(),
                        PainNatureSevere = c.String(),
                        PainNatureOther = c.String(),
                        PrevTreatmentNone = c.String(),
                        PrevTreatmentAntibiotics = c.String(),
                        PrevTreatmentAnalgesics = c.String(),
                        PrevTreatmentAntifungal = c.String(),
                        PrevTreatmentOther = c.String(),
                        MedEffectsBetter = c.String(),
                        MedEffectsWorse = c.String(),
                        MedEffectsNoChange = c.String(),
                        MedEffectsNoMeds = c.String(),
                        MedEffectsOther = c.String(),
                        FamMedHistory = c.String(),
                        LesionDesc1 = c.String(),
                        TeethInvolved = c.String(),
                        TeethInvolvedDesc = c.String(),
                        LesionNatureNone = c.String(),
                        LesionNatureUlcer = c.String(),
                        LesionNatureNodule = c.String(),
                        LesionNaturePedunculated = c.String(),
                        LesionNatureRaised = c.String(),
                        LesionNatureFlat = c.String(),
                        LesionNaturePlaques = c.String(),
                        LesionNatureStriations = c.String(),
                        LesionNatureOther = c.String(),
                        LesionDesc2 = c.String(),
                        LesionColorWhite = c.String(),
                        LesionColorRed = c.String(),
                        LesionColorRedWhite = c.String(),
                        LesionColorBlue = c.String(),
                        LesionColorBlack = c.String(),
                        LesionColorOther = c.String(),
                        WhitePlaquesWipable = c.String(),
                        LesionBordersNone = c.String(),
                        LesionBordersFlat = c.String(),
                        LesionBordersRolled = c.String(),
                        LesionBordersRaised = c.String(),
                        LesionBordersDefined = c.String(),
                        LesionBordersDiffused = c.String(),
                        LesionBordersRugged = c.String(),
                        LesionBordersOther = c.String(),
                        LesionTextureSoft = c.String(),
                        LesionTextureHard = c.String(),
                        LesionTextureBoneHard = c.String(),
                        LesionTextureOther = c.String(),
                        PalpitationPain = c.String(),
                        PrevFindings = c.String(),
                        CommentsAndAdditInfo = c.String(),
                        PostID = c.String(),
                    })
                .PrimaryKey(t => t.OralHealthID);
            
        }
        
        /// <summary>
        /// This undoes Up, and it runs only when the database is migrated back to before this
        /// migration.
        /// </summary>
        public override void Down()
        {
            // This drops the whole table and every stored form with it. Nothing is copied or
            // kept first, so rolling back past this migration loses the data for good.
            DropTable("oralhealth");
        }
    }
}
