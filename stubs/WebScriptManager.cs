// Stand-in for the commercial Infragistics ASP.NET controls, which cannot be had here: delivers the
// small client script that the grid, its drop-downs and the page's own script call.
using System.Web.UI;

namespace Infragistics.Web.UI
{
    public class WebScriptManager : Control
    {
        /// <summary>
        /// This $find wraps any element id in an object with only set_currentValue and
        /// closeDropDown, and fails on an unknown id, unlike ASP.NET AJAX's $find, which returns
        /// registered components or null.
        /// </summary>
        const string Script = @"
var igField, igOpen;
// A field whose column has an editor opens that drop-down under it; any other focus closes it.
document.addEventListener('focusin', function (e) {
    if (igOpen && igOpen.contains(e.target)) return;
    if (igOpen) igOpen.style.display = 'none';
    var id = e.target.getAttribute('data-editor');
    igOpen = id && document.getElementById(id);
    if (!igOpen) return;
    igField = e.target;
    var box = igField.getBoundingClientRect();
    igOpen.style.left = box.left + scrollX + 'px';
    igOpen.style.top = box.bottom + scrollY + 'px';
    igOpen.style.display = 'block';
});
function $find(id) {
    var dropDown = document.getElementById(id);
    return {
        set_currentValue: function (text) { dropDown.querySelector('input').value = igField.value = text; },
        closeDropDown: function () { dropDown.style.display = 'none'; }
    };
}
function igPick(item) {
    var dropDown = $find(item.parentNode.id);
    dropDown.set_currentValue(item.textContent.trim(), true);
    dropDown.closeDropDown();
}
// Selects the clicked row of a grid and calls the named client function with it.
function igSelect(tr, handler) {
    var heads = [].map.call(tr.parentNode.rows[0].cells, function (th) { return th.textContent; });
    var row = {
        get_cellByColumnKey: function (key) {
            var text = tr.cells[heads.indexOf(key)].textContent;
            return { get_text: function () { return text; } };
        }
    };
    window[handler](tr.parentNode.parentNode, { getSelectedRows: function () { return { getItem: function () { return row; } }; } });
}
";

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<script>" + Script + "</script>");
        }
    }
}
