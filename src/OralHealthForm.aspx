<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="OralHealthForm.aspx.cs" Inherits="FormPlugin_OralHealth.OralHealthForm" EnableEventValidation="false" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>Oral Health Form</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:ScriptManagerProxy ID="ScriptManagerProxy1" runat="server" />
        <div class="form-buttons">
            <asp:Button ID="btnSubmit" runat="server" Text="Save" OnClick="btnSubmit_Click" />
            <asp:Button ID="btnEdit" runat="server" Text="Edit" OnClick="btnEdit_Click" />
            <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
            <asp:Button ID="btnNavigate" runat="server" Text="Go to Referral" />
            <asp:Button ID="btnOpen" runat="server" Text="Open Referral" />
        </div>
        <so:ViewDocumentHeader ID="ViewDocumentHeader" runat="server" />
        <h2>Oral Health Form</h2>
        <asp:Panel ID="pnlRead" runat="server">
            <table class="form-read">
                <tr><th>Form type</th><td><asp:Label ID="lblFormType" runat="server" /></td></tr>
                <tr><th>Occupation</th><td><asp:Label ID="lblOccupation" runat="server" /></td></tr>
                <tr><th>Marital status</th><td><asp:Label ID="lblMaritalStatus" runat="server" /></td></tr>
                <tr><th>Number of children</th><td><asp:Label ID="lblNumChildren" runat="server" /></td></tr>
                <tr><th>Alcohol consumption</th><td><asp:Label ID="lblConsumeAlcohol" runat="server" /></td></tr>
                <tr><th>Smoker</th><td><asp:Label ID="lblSmoker" runat="server" /></td></tr>
                <tr><th>Type of smoking</th><td><asp:Label ID="lblSmokerType" runat="server" /></td></tr>
                <tr><th>Smoking duration</th><td><asp:Label ID="lblSmokerDuration" runat="server" /></td></tr>
                <tr><th>HIV status</th><td><asp:Label ID="lblHIVStatus" runat="server" /></td></tr>
                <tr><th>On HAART</th><td><asp:Label ID="lblOnHAART" runat="server" /></td></tr>
                <tr><th>History of TB</th><td><asp:Label ID="lblHistoryOfTB" runat="server" /></td></tr>
                <tr><th>Medical history</th><td><asp:Label ID="lblMedicalHistory" runat="server" /></td></tr>
                <tr><th>List of medications</th><td><asp:Label ID="lblListofMeds" runat="server" /></td></tr>
                <tr><th>Allergies</th><td><asp:Label ID="lblAllergies" runat="server" /></td></tr>
                <tr><th>Presenting complaints</th><td><asp:Label ID="lblPresentingComplaints" runat="server" /></td></tr>
                <tr><th>Duration of complaint</th><td><asp:Label ID="lblComplaintDuration" runat="server" /></td></tr>
                <tr><th>Had the lesion before</th><td><asp:Label ID="lblHadLesionBefore" runat="server" /></td></tr>
                <tr><th>Nature of pain</th><td><asp:Label ID="lblNatureOfPain" runat="server" /></td></tr>
                <tr><th>Previous treatment</th><td><asp:Label ID="lblPrevTreatment" runat="server" /></td></tr>
                <tr><th>Effects of medications on the lesion</th><td><asp:Label ID="lblEffectsOfMedsOnLesion" runat="server" /></td></tr>
                <tr><th>Family medical history</th><td><asp:Label ID="lblFamMedHist" runat="server" /></td></tr>
                <tr><th>Location(s) of the lesion</th><td><asp:Label ID="lblLesionDesc1" runat="server" /></td></tr>
                <tr><th>Teeth involved</th><td><asp:Label ID="lblTeethInvolved" runat="server" /></td></tr>
                <tr><th>Nature of the lesion</th><td><asp:Label ID="lblNatureOfLesion" runat="server" /></td></tr>
                <tr><th>Description of the lesion</th><td><asp:Label ID="lblLesionDesc2" runat="server" /></td></tr>
                <tr><th>Colour of the lesion</th><td><asp:Label ID="lblLesionColor" runat="server" /></td></tr>
                <tr><th>White plaques wipable</th><td><asp:Label ID="lblWhitePlaques" runat="server" /></td></tr>
                <tr><th>Borders of the lesion</th><td><asp:Label ID="lblLesionBorders" runat="server" /></td></tr>
                <tr><th>Texture of the lesion</th><td><asp:Label ID="lblLesionTexture" runat="server" /></td></tr>
                <tr><th>Pain on palpation</th><td><asp:Label ID="lblPainOnPalp" runat="server" /></td></tr>
                <tr><th>Previous findings</th><td><asp:Label ID="lblPrevFindings" runat="server" /></td></tr>
                <tr><th>Comments and additional information</th><td><asp:Label ID="lblAdditionalComments" runat="server" /></td></tr>
                <tr><th>Provisional diagnosis</th><td><asp:Label ID="lblProvDiag" runat="server" /></td></tr>
            </table>
        </asp:Panel>
        <asp:Panel ID="pnlEdit" runat="server">
            <fi:FormInputField ID="fiFormType" runat="server" Label="Form type">
                <asp:RadioButton ID="rbFormTypeNew" runat="server" GroupName="FormType" Text="New" />
                <asp:RadioButton ID="rbFormTypeFollowUp" runat="server" GroupName="FormType" Text="Follow-up" />
            </fi:FormInputField>
            <fi:FormInputField ID="fiOccupation" runat="server" Label="Occupation">
                <asp:TextBox ID="txtOccupation" runat="server" />
            </fi:FormInputField>
            <fi:FormInputField ID="fiMaritalStatus" runat="server" Label="Marital status">
                <asp:DropDownList ID="ddlMaritalStatus" runat="server">
                    <asp:ListItem>Single</asp:ListItem>
                    <asp:ListItem>Married</asp:ListItem>
                    <asp:ListItem>Divorced</asp:ListItem>
                    <asp:ListItem>Widowed</asp:ListItem>
                </asp:DropDownList>
            </fi:FormInputField>
            <fi:FormInputField ID="fiNumChildren" runat="server" Label="Number of children">
                <asp:TextBox ID="txtNumChildren" runat="server" />
            </fi:FormInputField>
            <fi:FormInputField ID="fiConsumeAlcohol" runat="server" Label="Alcohol consumption">
                <asp:DropDownList ID="ddlConsumeAlcohol" runat="server">
                    <asp:ListItem>Nil</asp:ListItem>
                    <asp:ListItem>Occasional</asp:ListItem>
                    <asp:ListItem>Moderate</asp:ListItem>
                    <asp:ListItem>Heavy</asp:ListItem>
                </asp:DropDownList>
            </fi:FormInputField>
            <fi:FormInputField ID="fiSmoker" runat="server" Label="Smoker">
                <asp:RadioButton ID="rbSmokerYes" runat="server" GroupName="Smoker" Text="Yes" />
                <asp:RadioButton ID="rbSmokerNo" runat="server" GroupName="Smoker" Text="No" />
            </fi:FormInputField>
            <fi:FormInputField ID="fiSmokerType" runat="server" Label="Type of smoking">
                <select id="ddlSmokerType" runat="server">
                    <option value=""></option>
                    <option>Cigarettes</option>
                    <option>Pipe</option>
                    <option>Snuff</option>
                    <option>Chewing tobacco</option>
                </select>
            </fi:FormInputField>
            <fi:FormInputField ID="fiSmokerDuration" runat="server" Label="Smoking duration">
                <select id="ddlSmokerDuration" runat="server">
                    <option value=""></option>
                    <option>Less than 1 year</option>
                    <option>1 to 5 years</option>
                    <option>5 to 10 years</option>
                    <option>More than 10 years</option>
                </select>
            </fi:FormInputField>
            <fi:FormInputField ID="fiMHHIV" runat="server" Label="HIV status">
                <asp:RadioButton ID="rbMHHIVPos" runat="server" GroupName="HIV" Text="Positive" />
                <asp:RadioButton ID="rbMHHIVNeg" runat="server" GroupName="HIV" Text="Negative" />
                <asp:RadioButton ID="rbMHHIVUnk" runat="server" GroupName="HIV" Text="Unknown" />
                <asp:Label ID="lblMHHIV" runat="server" Text="On HAART" />
                <asp:RadioButton ID="rbMHHIVHAARTYes" runat="server" GroupName="HAART" Text="Yes" />
                <asp:RadioButton ID="rbMHHIVHAARTNo" runat="server" GroupName="HAART" Text="No" />
            </fi:FormInputField>
            <fi:FormInputField ID="fiMHHistOfTB" runat="server" Label="History of TB">
                <asp:RadioButton ID="rbMHHistOfTBYes" runat="server" GroupName="HistOfTB" Text="Yes" />
                <asp:RadioButton ID="rbMHHistOfTBNo" runat="server" GroupName="HistOfTB" Text="No" />
                <asp:Label ID="lblMHHistOfTB" runat="server" Text="If yes, when" />
                <asp:TextBox ID="txtMHHistOfTB" runat="server" />
            </fi:FormInputField>
            <fi:FormInputField ID="fiMHMedHist" runat="server" Label="Medical history">
                <asp:CheckBox ID="chkMHNone" runat="server" Text="None" />
                <asp:CheckBox ID="chkMHHTN" runat="server" Text="HTN" />
                <asp:CheckBox ID="chkMHHeartAttack" runat="server" Text="Heart attack / surgery" />
                <asp:CheckBox ID="chkMHDiabetic" runat="server" Text="Diabetic" />
                <asp:CheckBox ID="chkMHHeartMurmur" runat="server" Text="Heart murmur" />
                <asp:CheckBox ID="chkMHCancer" runat="server" Text="Cancer" />
                <asp:CheckBox ID="chkMHHepatitis" runat="server" Text="Hepatitis" />
                <asp:CheckBox ID="chkMHRenalDisease" runat="server" Text="Renal disease" />
                <asp:CheckBox ID="chkMHOther" runat="server" Text="Other" />
                <asp:TextBox ID="txtMHOther" runat="server" />
            </fi:FormInputField>
            <fi:FormInputField ID="fiMHMedList" runat="server" Label="List of medications">
                <asp:TextBox ID="txtMHMedList" runat="server" />
            </fi:FormInputField>
            <fi:FormInputField ID="fiMHAllergies" runat="server" Label="Allergies">
                <asp:TextBox ID="txtAllergies" runat="server" />
            </fi:FormInputField>
            <fi:FormInputField ID="fiPresentingComplaints" runat="server" Label="Presenting complaints">
                <asp:CheckBox ID="chkPCPain" runat="server" Text="Pain" />
                <asp:CheckBox ID="chkPCSwelling" runat="server" Text="Swelling" />
                <asp:CheckBox ID="chkPCGrowth" runat="server" Text="Growth" />
                <asp:CheckBox ID="chkPCBleeding" runat="server" Text="Bleeding" />
                <asp:CheckBox ID="chkPCPus" runat="server" Text="Pus" />
                <asp:CheckBox ID="chkPCParesthesia" runat="server" Text="Paresthesia" />
                <asp:CheckBox ID="chkPCItching" runat="server" Text="Itching" />
                <asp:CheckBox ID="chkPCBurning" runat="server" Text="Burning" />
                <asp:CheckBox ID="chkPCOther" runat="server" Text="Other" />
                <asp:TextBox ID="txtPCOther" runat="server" />
            </fi:FormInputField>
            <fi:FormInputField ID="fiComplaintDuration" runat="server" Label="Duration of complaint">
                <asp:TextBox ID="txtComplaintDuration" runat="server" />
            </fi:FormInputField>
            <fi:FormInputField ID="fiLesionBefore" runat="server" Label="Had the lesion before">
                <asp:RadioButton ID="rbLesionBeforeYes" runat="server" GroupName="LesionBefore" Text="Yes" />
                <asp:RadioButton ID="rbLesionBeforeNo" runat="server" GroupName="LesionBefore" Text="No" />
            </fi:FormInputField>
            <fi:FormInputField ID="fiNOP" runat="server" Label="Nature of pain">
                <asp:CheckBox ID="chkNOPNone" runat="server" Text="None" />
                <asp:CheckBox ID="chkNOPSharp" runat="server" Text="Sharp / stabbing" />
                <asp:CheckBox ID="chkNOPDull" runat="server" Text="Dull ache" />
                <asp:CheckBox ID="chkNOPContinuous" runat="server" Text="Continuous" />
                <asp:CheckBox ID="chkNOPIntermittent" runat="server" Text="Intermittent" />
                <asp:CheckBox ID="chkNOPMild" runat="server" Text="Mild" />
                <asp:CheckBox ID="chkNOPModerate" runat="server" Text="Moderate" />
                <asp:CheckBox ID="chkNOPSevereDisturbsSleep" runat="server" Text="Severe / disturbs sleep" />
                <asp:CheckBox ID="chkNOPOther" runat="server" Text="Other" />
                <asp:TextBox ID="txtNOPOther" runat="server" />
            </fi:FormInputField>
            <fi:FormInputField ID="fiPT" runat="server" Label="Previous treatment">
                <asp:CheckBox ID="chkPTNone" runat="server" Text="None" />
                <asp:CheckBox ID="chkPTAntibiotics" runat="server" Text="Antibiotics" />
                <asp:CheckBox ID="chkPTAnalgesics" runat="server" Text="Analgesics" />
                <asp:CheckBox ID="chkPTAntifungal" runat="server" Text="Antifungal" />
                <asp:CheckBox ID="chkPTOther" runat="server" Text="Other" />
                <asp:TextBox ID="txtPTOther" runat="server" />
            </fi:FormInputField>
            <fi:FormInputField ID="fiEOMOL" runat="server" Label="Effects of medications on the lesion">
                <asp:CheckBox ID="chkEOMOLBetter" runat="server" Text="Better" />
                <asp:CheckBox ID="chkEOMOLWorse" runat="server" Text="Worse" />
                <asp:CheckBox ID="chkEOMOLNoChange" runat="server" Text="No change" />
                <asp:CheckBox ID="chkEOMOLNoMedications" runat="server" Text="No medications" />
                <asp:CheckBox ID="chkEOMOLOther" runat="server" Text="Other" />
                <asp:TextBox ID="txtEOMOLOther" runat="server" />
            </fi:FormInputField>
            <fi:FormInputField ID="fiFMH" runat="server" Label="Family medical history">
                <asp:TextBox ID="txtFMH" runat="server" />
            </fi:FormInputField>
            <fi:FormInputField ID="fiLocations" runat="server" Label="Location(s) of the lesion">
                <asp:TextBox ID="txtLocations" runat="server" />
            </fi:FormInputField>
            <fi:FormInputField ID="fiTI" runat="server" Label="Teeth involved">
                <asp:RadioButton ID="rbTIYes" runat="server" GroupName="TI" Text="Yes" />
                <asp:RadioButton ID="rbTINo" runat="server" GroupName="TI" Text="No" />
                <asp:Label ID="lblTIDescribe" runat="server" Text="If yes, describe" />
                <asp:TextBox ID="txtTIDescribe" runat="server" />
            </fi:FormInputField>
            <fi:FormInputField ID="fiNOL" runat="server" Label="Nature of the lesion">
                <asp:CheckBox ID="chkNOLNone" runat="server" Text="None" />
                <asp:CheckBox ID="chkNOLUlcer" runat="server" Text="Ulcer" />
                <asp:CheckBox ID="chkNOLNodule" runat="server" Text="Nodule" />
                <asp:CheckBox ID="chkNOLPedunculated" runat="server" Text="Pedunculated" />
                <asp:CheckBox ID="chkNOLRaised" runat="server" Text="Raised" />
                <asp:CheckBox ID="chkNOLFlat" runat="server" Text="Flat" />
                <asp:CheckBox ID="chkNOLPlaques" runat="server" Text="Plaques" />
                <asp:CheckBox ID="chkNOLStriations" runat="server" Text="Striations" />
                <asp:CheckBox ID="chkNOLOther" runat="server" Text="Other" />
                <asp:TextBox ID="txtNOLOther" runat="server" />
            </fi:FormInputField>
            <fi:FormInputField ID="fiDL" runat="server" Label="Description of the lesion">
                <asp:TextBox ID="txtDL" runat="server" />
            </fi:FormInputField>
            <fi:FormInputField ID="fiCOL" runat="server" Label="Colour of the lesion">
                <asp:CheckBox ID="chkCOLWhite" runat="server" Text="White" />
                <asp:CheckBox ID="chkCOLRed" runat="server" Text="Red" />
                <asp:CheckBox ID="chkCOLRedWhite" runat="server" Text="Red and white" />
                <asp:CheckBox ID="chkCOLBlue" runat="server" Text="Blue" />
                <asp:CheckBox ID="chkCOLBlack" runat="server" Text="Black" />
                <asp:CheckBox ID="chkCOLOther" runat="server" Text="Other" />
                <asp:TextBox ID="txtCOLOther" runat="server" />
            </fi:FormInputField>
            <fi:FormInputField ID="fiWP" runat="server" Label="White plaques wipable">
                <asp:RadioButton ID="rbWPYes" runat="server" GroupName="WP" Text="Yes" />
                <asp:RadioButton ID="rbWPNo" runat="server" GroupName="WP" Text="No" />
                <asp:RadioButton ID="rbWPNA" runat="server" GroupName="WP" Text="N/A" />
            </fi:FormInputField>
            <fi:FormInputField ID="fiBOL" runat="server" Label="Borders of the lesion">
                <asp:CheckBox ID="chkBOLNone" runat="server" Text="None" />
                <asp:CheckBox ID="chkBOLFlat" runat="server" Text="Flat" />
                <asp:CheckBox ID="chkBOLRolled" runat="server" Text="Rolled" />
                <asp:CheckBox ID="chkBOLRaised" runat="server" Text="Raised" />
                <asp:CheckBox ID="chkBOLDefined" runat="server" Text="Well defined" />
                <asp:CheckBox ID="chkBOLDiffused" runat="server" Text="Diffused" />
                <asp:CheckBox ID="chkBOLRugged" runat="server" Text="Rugged" />
                <asp:CheckBox ID="chkBOLOther" runat="server" Text="Other" />
                <asp:TextBox ID="txtBOLOther" runat="server" />
            </fi:FormInputField>
            <fi:FormInputField ID="fiTOL" runat="server" Label="Texture of the lesion">
                <asp:CheckBox ID="chkTOLSoft" runat="server" Text="Soft" />
                <asp:CheckBox ID="chkTOLHard" runat="server" Text="Hard" />
                <asp:CheckBox ID="chkTOLBoneHard" runat="server" Text="Bone hard" />
                <asp:CheckBox ID="chkTOLOther" runat="server" Text="Other" />
                <asp:TextBox ID="txtTOLOther" runat="server" />
            </fi:FormInputField>
            <fi:FormInputField ID="fiPOP" runat="server" Label="Pain on palpation">
                <asp:RadioButton ID="rbPOPYes" runat="server" GroupName="POP" Text="Yes" />
                <asp:RadioButton ID="rbPOPNo" runat="server" GroupName="POP" Text="No" />
            </fi:FormInputField>
            <fi:FormInputField ID="fiPrevFindings" runat="server" Label="Previous findings">
                <asp:TextBox ID="txtPrevFindings" runat="server" />
            </fi:FormInputField>
            <fi:FormInputField ID="fiCommentsAdditionalInfo" runat="server" Label="Comments and additional information">
                <asp:TextBox ID="txtCommentsAdditionalInfo" runat="server" />
            </fi:FormInputField>
        </asp:Panel>
    </form>
</body>
</html>
