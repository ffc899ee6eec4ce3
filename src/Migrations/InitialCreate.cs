namespace FormPlugin_OralHealth.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class InitialCreate : DbMigration
    {
        /// <summary>
        /// This creates the OralHealth table with OralHealthID as an identity primary key, so the
        /// database assigns each new row its key and the caller should not set it. UserID is a
        /// required integer, but no foreign key or index is declared on it. Any user number can
        /// therefore be stored, even one that matches no user, and lookups by user scan the table.
        /// Entity Framework records this migration under the Id in the designer file, and its
        /// Target resource holds the model snapshot that later migrations are compared against.
        /// </summary>
        public override void Up()
        {
            // Every column except the key is a non-nullable string, so the database rejects any
            // insert that leaves a field null. A form saved with unanswered questions must write
            // some non-null value, such as an empty string, into each of them. Numeric answers and
            // the When timestamp are kept as text as well, so the database applies no range,
            // format or date check to them, and sorting or comparing them works on the text, not
            // on the value. The column names must match the entity's property names exactly,
            // including their spelling and case (otherLanguage, SouthPacificISlander,
            // ProSatatus18_28). Renaming any of them here without renaming the property breaks the
            // mapping.
            CreateTable(
                "OralHealth",
                c => new
                    {
                        OralHealthID = c.Int(nullable: false, identity: true),
                        UserID = c.Int(nullable: false),
                        When = c.String(nullable: false),
                        Status = c.String(nullable: false),
                        CompanyUID = c.String(nullable: false),
                        CheckUpSite = c.String(nullable: false),
                        BornPlace = c.String(nullable: false),
                        District = c.String(nullable: false),
                        FirstLanguage = c.String(nullable: false),
                        otherLanguage = c.String(nullable: false),
                        SouthPacificISlander = c.String(nullable: false),
                        HealthStatus = c.String(nullable: false),
                        PainZone = c.String(nullable: false),
                        PainZone3m = c.String(nullable: false),
                        OralHealthPro = c.String(nullable: false),
                        OralHealthProTreat = c.String(nullable: false),
                        Brush1day = c.String(nullable: false),
                        SouvenezDeBrossez = c.String(nullable: false),
                        OralCare = c.String(nullable: false),
                        PainWithEating = c.String(nullable: false),
                        ChewingMeat = c.String(nullable: false),
                        ChewingNoodle = c.String(nullable: false),
                        NoEating = c.String(nullable: false),
                        CrackedHead = c.String(nullable: false),
                        UnderweightOld = c.String(nullable: false),
                        GumBleedingorSwelling = c.String(nullable: false),
                        BreedingPart = c.String(nullable: false),
                        BleedingPercent = c.String(nullable: false),
                        Looseness1 = c.String(nullable: false),
                        Looseness2 = c.String(nullable: false),
                        Looseness3 = c.String(nullable: false),
                        Looseness4 = c.String(nullable: false),
                        Looseness5 = c.String(nullable: false),
                        Looseness6 = c.String(nullable: false),
                        MissingTooth = c.String(nullable: false),
                        ProStatus = c.String(nullable: false),
                        ProSatatus18_28 = c.String(nullable: false),
                        ProLocation = c.String(nullable: false),
                        Filings = c.String(nullable: false),
                        Filings2 = c.String(nullable: false),
                        Filings3 = c.String(nullable: false),
                        ProStatus3 = c.String(nullable: false),
                        ProStatus3_18_17_48 = c.String(nullable: false),
                        ProStatus3m = c.String(nullable: false),
                        ProStatus4 = c.String(nullable: false),
                        ProStatus4_48_18_28_38_48 = c.String(nullable: false),
                        ProStatus4_28_38_48 = c.String(nullable: false),
                        ProStatus5 = c.String(nullable: false),
                        ProStatus5_18_17_16_15 = c.String(nullable: false),
                        ProStatus5_28_27_26_25 = c.String(nullable: false),
                        ProStatus5_38_37_36_35 = c.String(nullable: false),
                        ProStatus5_48_47_46_45 = c.String(nullable: false),
                        ProStatus6 = c.String(nullable: false),
                        ProStatus6_28_27_26_25 = c.String(nullable: false),
                        ProStatus6_38_37_36_35 = c.String(nullable: false),
                        ProStatus6_48_47_46_45 = c.String(nullable: false),
                        ProStatus7 = c.String(nullable: false),
                        ProStatus7_18_17_16_15 = c.String(nullable: false),
                        ProStatus7_28_27_26_25 = c.String(nullable: false),
                        ProStatus7_38_37_36_35 = c.String(nullable: false),
                        ProStatus7_48_47_46_45 = c.String(nullable: false),
                        DecayPercent = c.String(nullable: false),
                        DecayPercent18_28_38_48 = c.String(nullable: false),
                        Dmft = c.String(nullable: false),
                        Dmft18_28_38_48 = c.String(nullable: false),
                        Condition = c.String(nullable: false),
                        TreatmentNeed = c.String(nullable: false),
                        TreatmentNeed18_28_38_48 = c.String(nullable: false),
                        ToothBrushing = c.String(nullable: false),
                        Oralcare2 = c.String(nullable: false),
                        Oralhygiene = c.String(nullable: false),
                        Oralhygiene18_28_38_48 = c.String(nullable: false),
                        Calculus = c.String(nullable: false),
                        Calculus18_28_38_48 = c.String(nullable: false),
                        Normal = c.String(nullable: false),
                        MouthOpenning = c.String(nullable: false),
                        TemperomanidiblarStatus = c.String(nullable: false),
                        TemperomaniboularStatus2 = c.String(nullable: false),
                        TemperomaniboularStatus3 = c.String(nullable: false),
                        MouthOpenningMessage = c.String(nullable: false),
                        TemperomanidiblarStatus2 = c.String(nullable: false),
                        TemperomanidiblarStatus3 = c.String(nullable: false),
                        Referral = c.String(nullable: false),
                        ReferralReason = c.String(nullable: false),
                        ReferralUrgency = c.String(nullable: false),
                        Examiner = c.String(nullable: false),
                        ExaminerComment = c.String(nullable: false),
                        Recommendation = c.String(nullable: false),
                        FollowUp = c.String(nullable: false),
                        Remarks = c.String(nullable: false),
                        Comment = c.String(nullable: false),
                    })
                .PrimaryKey(t => t.OralHealthID);
            
        }
        
        /// <summary>
        /// This undoes Up, and it runs only when the database is migrated back to before this
        /// migration.
        /// </summary>
        public override void Down()
        {
            // This drops the whole table and every stored screening with it. Nothing is copied or
            // kept first, so rolling back past this migration loses the data for good.
            DropTable("OralHealth");
        }
    }
}
