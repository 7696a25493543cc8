namespace WebDataGrid
{
    public partial class Page1
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Infragistics.Web.UI.WebScriptManager WebScriptManager1;

        protected global::System.Web.UI.WebControls.DropDownList ddlList;

        protected global::Infragistics.Web.UI.GridControls.WebDataGrid dgKeyWords;

        protected global::Infragistics.Web.UI.GridControls.WebDataGrid WebDataGrid1;
    }
}
