// Stand-in for the MediaFuture.Web.FormInput controls: a field that wraps a form's inputs under a
// caption, and the manager that registers every field of a page with the client.
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace MediaFuture.Web.FormInput
{
    [ParseChildren(false), PersistChildren(true)]
    public class FormInputField : WebControl
    {
        public FormInputField() : base(HtmlTextWriterTag.Div)
        {
        }

        public string Label { get; set; }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            if (!string.IsNullOrEmpty(Label)) writer.Write("<label>" + System.Web.HttpUtility.HtmlEncode(Label) + "</label> ");
            base.RenderContents(writer);
        }
    }

    public class FormInputManager
    {
        readonly Page _page;

        FormInputManager(Page page)
        {
            _page = page;
        }

        public static FormInputManager InitInstance(Page page)
        {
            return new FormInputManager(page);
        }

        /// <summary>Declares the client IDs of the page's visible fields in the array FormInputFields.</summary>
        public void AddAndRegisterFormInputControls()
        {
            foreach (var field in Fields(_page).Where(f => f.Visible))
            {
                _page.ClientScript.RegisterArrayDeclaration("FormInputFields", "'" + field.ClientID + "'");
            }
        }

        static IEnumerable<FormInputField> Fields(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                var field = c as FormInputField;
                if (field != null) yield return field;
                foreach (var inner in Fields(c)) yield return inner;
            }
        }
    }
}
