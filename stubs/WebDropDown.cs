// Stand-in for the commercial Infragistics ASP.NET controls, which cannot be had here: a drop-down
// editor with only the members that Page1 calls. The grid renders it hidden and opens it under the
// field being edited; its client side is in WebScriptManager.
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Infragistics.Web.UI.ListControls
{
    public class WebDropDown : WebControl
    {
        public Unit DropDownContainerWidth { get; set; }
        public string CurrentValue { get; set; }
        public List<DropDownItem> Items { get; } = new List<DropDownItem>();
        public DataTable DataSource { get; set; }
        public string TextField { get; set; }
        public string ValueField { get; set; }
        public ITemplate ItemTemplate { get; set; }

        public override void DataBind()
        {
            foreach (DataRow row in DataSource.Rows)
                Items.Add(new DropDownItem { Text = Convert.ToString(row[TextField]), Value = Convert.ToString(row[ValueField]) });
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (ItemTemplate == null) return;
            foreach (DropDownItem item in Items)
            {
                var container = new PlaceHolder();
                // In this stub each item gets the same template with nothing bound to it, so
                // bindings to an item's data show nothing, unlike the real control, which binds
                // the template to each item.
                ItemTemplate.InstantiateIn(container);
                Controls.Add(container);
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
            writer.AddStyleAttribute("display", "none");
            writer.AddStyleAttribute("position", "absolute");
            writer.AddStyleAttribute("background", "white");
            writer.AddStyleAttribute("border", "1px solid gray");
            if (!DropDownContainerWidth.IsEmpty) writer.AddStyleAttribute(HtmlTextWriterStyle.Width, DropDownContainerWidth.ToString());
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            writer.AddAttribute(HtmlTextWriterAttribute.Value, CurrentValue);
            writer.AddAttribute(HtmlTextWriterAttribute.ReadOnly, "readonly");
            writer.RenderBeginTag(HtmlTextWriterTag.Input);
            writer.RenderEndTag();
            for (int i = 0; i < Items.Count; i++)
            {
                if (ItemTemplate == null) writer.AddAttribute(HtmlTextWriterAttribute.Onclick, "igPick(this)");
                writer.RenderBeginTag(HtmlTextWriterTag.Div);
                if (ItemTemplate == null)
                    writer.WriteEncodedText(Items[i].Text);
                else
                    Controls[i].RenderControl(writer);
                writer.RenderEndTag();
            }
            writer.RenderEndTag();
        }
    }

    public class DropDownItem
    {
        public string Text { get; set; }
        public string Value { get; set; }
    }
}
