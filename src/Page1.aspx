<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Page1.aspx.cs" Inherits="WebDataGrid.Page1" %>
<%@ Register Assembly="Infragistics4.Web" Namespace="Infragistics.Web.UI" TagPrefix="ig" %>
<%@ Register Assembly="Infragistics4.Web" Namespace="Infragistics.Web.UI.GridControls" TagPrefix="ig" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <title>Page1</title>
    <script type="text/javascript">
        // Puts the Department Name of the row selected in the drop-down's grid into the cell being edited.
        function WebDataGrid1_RowSelectionChanged(sender, eventArgs) {
            var row = eventArgs.getSelectedRows().getItem(0);
            var dropDown = $find("dgKeyWords_ddlDepartment");
            dropDown.set_currentValue(row.get_cellByColumnKey("Department Name").get_text(), true);
            dropDown.closeDropDown();
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <ig:WebScriptManager ID="WebScriptManager1" runat="server" />
        <asp:DropDownList ID="ddlList" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlList_SelectedIndexChanged">
            <asp:ListItem Text="Select" Value="0" />
            <asp:ListItem Text="Department" Value="1" />
            <asp:ListItem Text="Employee" Value="2" />
        </asp:DropDownList>
        <ig:WebDataGrid ID="dgKeyWords" runat="server" Width="600px" OnInitializeRow="dgKeyWords_InitializeRow"
            OnRowAdding="dgKeyWords_RowAdding" OnRowUpdating="dgKeyWords_RowUpdating" OnRowsDeleting="dgKeyWords_RowsDeleting" />
        <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
        <ig:WebDataGrid ID="WebDataGrid1" runat="server" />
    </form>
</body>
</html>
