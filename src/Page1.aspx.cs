/*
 * Lets the user pick one of two small tables in a drop-down and edit it in a WebDataGrid, keeping
 * each table in session state so edits last across postbacks. A selection change binds the chosen
 * table, adds a boolean DELETE column to it, records the choice in ViewState and rebuilds the
 * per-column editors for that table. Edits are batched on the client. On the next postback the
 * RowAdding, RowUpdating and RowsDeleting handlers pick the table from the ViewState choice,
 * change it and store it back in session. Save then rebinds the grid from the saved table.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.Web.UI.ListControls;
using Infragistics.Web.UI.GridControls;
using System.Data;

namespace WebDataGrid
{
    public partial class Page1 : System.Web.UI.Page
    {

        /// <summary>
        /// Builds the first editable table with seven rows the first time it is asked for in a
        /// session and stores it under "dt". Later calls return what is stored there, so changes
        /// made through it, such as the added DELETE column, are seen by the next request.
        /// </summary>
        protected DataTable GetGrid1Data()
        {
            if (Session["dt"] == null)
            {
                DataTable dt = new DataTable();
                // Columns are added without a type, so they hold strings. IDs are compared as
                // strings in the row handlers and parsed to int only when a new ID is made.
                dt.Columns.Add("ID");
                dt.Columns.Add("Department ID");
                dt.Columns.Add("Department Name");

                dt.Rows.Add("1", "D1", "Department 1");
                dt.Rows.Add("2", "D2", "Department 2");
                dt.Rows.Add("3", "D3", "Department 3");
                dt.Rows.Add("4", "D4", "Department 4");
                dt.Rows.Add("5", "D5", "Department 5");
                dt.Rows.Add("6", "D6", "Department 6");
                dt.Rows.Add("7", "D7", "Department 7");

                Session["dt"] = dt;

                return dt;
            }
            else
            {
                DataTable dt = (DataTable)Session["dt"];
                return dt;
            }
        }

        /// <summary>
        /// Same pattern as GetGrid1Data for the employee-style table, stored under "dt1".
        /// </summary>
        protected DataTable GetGrid2Data()
        {
            if (Session["dt1"] == null)
            {
                DataTable dt = new DataTable();
                dt.Columns.Add("ID");
                dt.Columns.Add("Emp Name");
                dt.Columns.Add("Emp Type");

                dt.Rows.Add("1", "E1", "Employee 1");
                dt.Rows.Add("2", "E2", "Employee 2");
                dt.Rows.Add("3", "E3", "Employee 3");
                dt.Rows.Add("4", "E4", "Employee 4");
                dt.Rows.Add("5", "E5", "Employee 5");
                dt.Rows.Add("6", "E6", "Employee 6");
                dt.Rows.Add("7", "E7", "Employee 7");
                
                Session["dt1"] = dt;
                return dt;
            }
            else
            {
                DataTable dt = (DataTable)Session["dt1"];
                return dt;
            }
        }

        /// <summary>
        /// Builds a new table on every call and never caches it. The drop-down template calls it
        /// for the grid shown inside the department editor.
        /// </summary>
        public DataTable GetDepartment()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("ID");
            dt.Columns.Add("Department Name");
            dt.Columns.Add("Owner");

            dt.Rows.Add("1", "Department 1", "ABCD1");
            dt.Rows.Add("2", "Department 2", "ABCD2");
            dt.Rows.Add("3", "Department 3", "ABCD3");
            dt.Rows.Add("4", "Department 4", "ABCD4");
            dt.Rows.Add("5", "Department 5", "ABCD5");
            dt.Rows.Add("6", "Department 6", "ABCD6");
            dt.Rows.Add("7", "Department 7", "ABCD7");

            return dt;
        }

        /// <summary>
        /// A new table on each call, used only as the item source of the employee drop-down editor.
        /// </summary>
        protected DataTable GetEmployee()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("ID");
            dt.Columns.Add("Emp Name");

            dt.Rows.Add("1", "Employee 1");
            dt.Rows.Add("2", "Employee 2");
            dt.Rows.Add("3", "Employee 3");
            dt.Rows.Add("4", "Employee 4");
            dt.Rows.Add("5", "Employee 5");
            dt.Rows.Add("6", "Employee 6");
            dt.Rows.Add("7", "Employee 7");

            return dt;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // EditingCore has to exist before the cell-editing, deleting and adding behaviors
                // can be created under it.
                this.dgKeyWords.Behaviors.CreateBehavior<EditingCore>();
                this.dgKeyWords.Behaviors.EditingCore.Behaviors.CreateBehavior<CellEditing>();
                this.dgKeyWords.Behaviors.EditingCore.Behaviors.CreateBehavior<RowDeleting>();
                this.dgKeyWords.Behaviors.EditingCore.Behaviors.CreateBehavior<RowAdding>();

                // With batch updating, edits collect on the client and reach the server together.
                // With AutoCRUD off, the grid does not write to the data source, so the RowAdding,
                // RowUpdating and RowsDeleting handlers must apply every change to the session table.
                this.dgKeyWords.Behaviors.EditingCore.BatchUpdating = true;
                this.dgKeyWords.Behaviors.EditingCore.AutoCRUD = false;

                this.dgKeyWords.Behaviors.EditingCore.Behaviors.CellEditing.Enabled = true;
                this.dgKeyWords.Behaviors.EditingCore.Behaviors.RowAdding.Enabled = true;
                this.dgKeyWords.Behaviors.EditingCore.Behaviors.CellEditing.EditModeActions.EnableF2 = true;
                this.dgKeyWords.Behaviors.EditingCore.Behaviors.CellEditing.EditModeActions.MouseClick = EditMouseClickAction.Single;
            }

        }

        protected void ddlList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only "1" and "2" bind a table. Any other value binds nothing, but the editor
            // settings below are still cleared and rebuilt.
            if (ddlList.SelectedValue.Equals("1"))
            {
                this.BindDataGrid("1");
            }
            else if(ddlList.SelectedValue.Equals("2"))
            {
                this.BindDataGrid("2");
            }

            // Column settings and editor providers are added on every selection change, so those
            // added before are dropped first.
            this.dgKeyWords.Behaviors.EditingCore.Behaviors.CellEditing.ColumnSettings.Clear();
            this.dgKeyWords.Behaviors.EditingCore.Behaviors.RowAdding.ColumnSettings.Clear();
            this.dgKeyWords.EditorProviders.Clear();
            // SetGridBehaviour reads ddlList.SelectedValue again, so the editors it adds match the
            // table bound just above.
            this.SetGridBehaviour();
        }

        protected void BindDataGrid(string sType)
        {            
            DataTable dt=new DataTable();
            DataColumn boundDeleteCol;

            // Any value other than "1" picks the second table.
            if(sType.Equals("1"))
                dt = GetGrid1Data();
            else
                dt = GetGrid2Data();

            // The DELETE check column is added to the session table only once. On later binds it
            // is already there, and adding it again would throw DuplicateNameException.
            if (!dt.Columns.Contains("DELETE"))
            {
                boundDeleteCol = new DataColumn("DELETE", System.Type.GetType("System.Boolean"));
                dt.Columns.Add(boundDeleteCol);
            }

            // Clearing the columns keeps columns of the table bound before from staying in the
            // grid when the other table is bound.
            dgKeyWords.Columns.Clear();            
            dgKeyWords.DataSource = dt;
            dgKeyWords.DataBind();
            // The grid's edits reach the server with the next postback, also when the choice has
            // changed, so the row handlers apply them to the table shown, kept here.
            ViewState["type"] = sType;

        }

        /// <summary>
        /// Makes ID read-only in cell editing for both tables. It then adds one drop-down provider
        /// for the name column of the chosen table and links it through matching EditorID values,
        /// both for editing existing cells and for adding rows.
        /// </summary>
        protected void SetGridBehaviour()
        {
            EditingColumnSetting idReadOnlySetting = new EditingColumnSetting()
            {
                ColumnKey = "ID",
                ReadOnly = true
            };
            this.dgKeyWords.Behaviors.EditingCore.Behaviors.CellEditing.ColumnSettings.Add(idReadOnlySetting);


            if (ddlList.SelectedValue.Equals("1"))
            {
                // The department editor holds a single item, and its template draws a grid of
                // departments inside the drop-down.
                DropDownProvider provider = new DropDownProvider() { ID = "ddlDepartment" };
                provider.EditorControl.DropDownContainerWidth = new Unit(150);
                this.dgKeyWords.EditorProviders.Add(provider);

                // The text shown in the editor before any department is picked.
                provider.EditorControl.CurrentValue = "Select a department";
                DropDownItem item = new DropDownItem();
                item.Text = "Departments";
                provider.EditorControl.Items.Add(item);
                provider.EditorControl.ItemTemplate = new multiColumnTemplate();

                
                EditingColumnSetting deptNameSetting = new EditingColumnSetting()
                {
                    ColumnKey = "Department Name",
                    EditorID = "ddlDepartment"
                };
                this.dgKeyWords.Behaviors.EditingCore.Behaviors.CellEditing.ColumnSettings.Add(deptNameSetting);                

                RowAddingColumnSetting deptNameSettingAdd = new RowAddingColumnSetting()
                {
                    ColumnKey = "Department Name",
                    EditorID = "ddlDepartment"
                };
                this.dgKeyWords.Behaviors.EditingCore.Behaviors.RowAdding.ColumnSettings.Add(deptNameSettingAdd);
            }
            else if (ddlList.SelectedValue.Equals("2"))
            {
                DropDownProvider provider = new DropDownProvider() { ID = "ddlEmployee" };
                provider.EditorControl.DropDownContainerWidth = new Unit(150);
                this.dgKeyWords.EditorProviders.Add(provider);

                // Each item shows an employee name and carries its ID as value, so "Employee 3"
                // has the value "3".
                provider.EditorControl.DataSource = GetEmployee();
                provider.EditorControl.TextField = "Emp Name";
                provider.EditorControl.ValueField = "ID";                
                provider.EditorControl.DataBind();


                EditingColumnSetting empNameSetting = new EditingColumnSetting()
                {
                    ColumnKey = "Emp Name",
                    EditorID = "ddlEmployee"
                };
                this.dgKeyWords.Behaviors.EditingCore.Behaviors.CellEditing.ColumnSettings.Add(empNameSetting);

                RowAddingColumnSetting empNameSettingAdd = new RowAddingColumnSetting()
                {
                    ColumnKey = "Emp Name",
                    EditorID = "ddlEmployee"
                };
                this.dgKeyWords.Behaviors.EditingCore.Behaviors.RowAdding.ColumnSettings.Add(empNameSettingAdd);
            }


        }

        

        /// <summary>
        /// Places a row-selectable grid of all departments into each drop-down item it is used for.
        /// </summary>
        private class multiColumnTemplate : ITemplate
        {

            #region ITemplate Members

            public void InstantiateIn(System.Web.UI.Control container)
            {
                // Create and initialize the TemplateGrid
                Infragistics.Web.UI.GridControls.WebDataGrid templateGrid = new Infragistics.Web.UI.GridControls.WebDataGrid();
                templateGrid.ID = "templateGrid";
                templateGrid.Width = new Unit(100, UnitType.Percentage);
                // A new Page1 is created only to call GetDepartment, which reads no page or
                // session state.
                templateGrid.DataSource = new Page1().GetDepartment();
                templateGrid.DataBind();
                templateGrid.Behaviors.CreateBehavior<Selection>();
                // A click on any cell selects its whole row, only one row at a time. Each change
                // calls the client-side function named on the next line.
                templateGrid.Behaviors.Selection.CellClickAction = Infragistics.Web.UI.GridControls.CellClickAction.Row;
                templateGrid.Behaviors.Selection.RowSelectType = Infragistics.Web.UI.GridControls.SelectType.Single;
                templateGrid.Behaviors.Selection.SelectionClientEvents.RowSelectionChanged = "WebDataGrid1_RowSelectionChanged";

                container.Controls.Add(templateGrid);
            }



            #endregion
        }
        
       

        /// <summary>
        /// Runs once for each bound row and sets column-level options, so every row sets the same
        /// values again. FindItemByKey returns null when the bound table has no column with that
        /// key.
        /// </summary>
        protected void dgKeyWords_InitializeRow(object sender, RowEventArgs e)
        {
            if (e.Row.Items.FindItemByKey("ID") != null)
            {
                ((ControlDataField)e.Row.Items.FindItemByKey("ID").Column).Hidden=true;
            }
            if (e.Row.Items.FindItemByKey("DELETE") != null)
            {
                e.Row.Items.FindItemByKey("DELETE").Column.Width = Unit.Pixel(70);
            }
        }

        /// <summary>
        /// Re-running the selection handler rebinds from the session table and rebuilds the editors
        /// for the current drop-down value.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            // The changes were applied before this handler; show the saved table of the current choice.
            this.ddlList_SelectedIndexChanged(sender, e);
        }

        /// <summary>
        /// The table is picked from ViewState "type", not from the drop-down, because the batch may
        /// have been edited while the earlier choice was shown. The row is matched by its ID as a
        /// string. When no row matches, the table is left unchanged.
        /// </summary>
        protected void dgKeyWords_RowsDeleting(object sender, RowDeletingEventArgs e)
        {
            DataTable dt = new DataTable();
            DataRow result;

            if ("1".Equals(ViewState["type"]))
                dt = GetGrid1Data();
            else
                dt = GetGrid2Data();

            result = dt.Rows.Cast<DataRow>().FirstOrDefault(r => Convert.ToString(r["ID"]) == Convert.ToString(e.Row.Items.FindItemByKey("ID").Value));
            if (result != null)
            {
                dt.Rows.Remove(result);
            }

            // Stores the table back under its session key so the change is kept for later
            // requests.
            if ("1".Equals(ViewState["type"]))
            {
                Session["dt"] = dt;
            }
            else
            {
                Session["dt1"] = dt;
            }
        }

        /// <summary>
        /// Builds the new row itself and ignores any ID sent by the client.
        /// </summary>
        protected void dgKeyWords_RowAdding(object sender, RowAddingEventArgs e)
        {
            DataTable dt = new DataTable();
            int newId;

            if ("1".Equals(ViewState["type"]))
                dt = GetGrid1Data();
            else
                dt = GetGrid2Data();
            DataRow dr = null;

            // The new ID is the largest existing ID plus one, or 1 for an empty table. With IDs 1
            // to 7 it gives 8. After row 7 is deleted, IDs 1 to 6 give 7 again, so IDs can be
            // reused. An ID that is not a number makes Convert.ToInt32 throw FormatException.
            newId = dt.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["ID"])).DefaultIfEmpty(0).Max();
            dr = dt.NewRow();
            dr["ID"] = newId + 1;

            // Only the two data columns of the chosen table are copied from the submitted values.
            if ("1".Equals(ViewState["type"]))
            {
                
                    dr["Department ID"] = e.Values["Department ID"];
                    dr["Department Name"] = e.Values["Department Name"];
                    
                    
            }
            else
            {
                    dr["Emp Name"] = e.Values["Emp Name"];
                    dr["Emp Type"] = e.Values["Emp Type"];
                    
                    
            }

            // DELETE is set only when the client sent it. Otherwise it stays DBNull.
            if (e.Values["DELETE"] != null)
            {
                dr["DELETE"] = e.Values["DELETE"];
            }

            dt.Rows.Add(dr);

            // Stores the table back under the same key it was read from.
            if ("1".Equals(ViewState["type"]))
            {
                Session["dt"] = dt;
            }
            else
            {
                Session["dt1"] = dt;
            }
        }

        /// <summary>
        /// Finds the stored row by the submitted ID, compared as strings, and overwrites the data
        /// columns of the chosen table. When no row matches, nothing changes.
        /// </summary>
        protected void dgKeyWords_RowUpdating(object sender, RowUpdatingEventArgs e)
        {
            DataTable dt = new DataTable();
            DataRow result;

            if ("1".Equals(ViewState["type"]))
                dt = GetGrid1Data();
            else
                dt = GetGrid2Data();

            result = dt.Rows.Cast<DataRow>().FirstOrDefault(r => Convert.ToString(r["ID"]) == Convert.ToString(e.Values["ID"]));
            if (result != null)
            {
                result.BeginEdit();
                if ("1".Equals(ViewState["type"]))
                {
                    result["Department ID"] = e.Values["Department ID"];
                    result["Department Name"] = e.Values["Department Name"];
                }
                else
                {
                    result["Emp Name"] = e.Values["Emp Name"];
                    result["Emp Type"] = e.Values["Emp Type"];
                }

                // An unsent DELETE value leaves the stored check value as it was.
                if (e.Values["DELETE"] != null)
                {
                    result["DELETE"] = e.Values["DELETE"];
                }
                // AcceptChanges ends the edit begun above and marks the row unchanged, so the
                // table keeps no original version of the edited values.
                result.AcceptChanges();
            }

            // Stores the table back under the key of the current choice.
            if ("1".Equals(ViewState["type"]))
            {
                Session["dt"] = dt;
            }
            else
            {
                Session["dt1"] = dt;
            }
        }
    }
}
