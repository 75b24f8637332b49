/*
 * Fills DropDownList controls from a numeric range or from a query result.
 */
using System.Data;
using System.Web.UI.WebControls;

namespace PELNONO.Solbedex.AppServices
{
    public class ConGeneralList
    {
        public ConGeneralList()
        {

        }

        /// <summary>
        /// Adds one item for each step from startVal to endVal inclusive and pads values under 10
        /// with a zero; for example, 0 to 30 by 15 gives 00, 15 and 30. The interval must be
        /// positive or the loop never ends, and any StartText other than Initial adds a header item
        /// with value -1.
        /// </summary>
        public void BindDDLByConstant(DropDownList ddl, double startVal, double endVal, double interval, string StartText = "Initial")
        {
            string option = "";
            ddl.Items.Clear();
            for (double i = startVal; i <= endVal; i = i + interval)
            {
                if (i < 10)
                {
                    option = "0" + i.ToString();
                }
                else
                {
                    option = i.ToString();
                }

                ddl.Items.Add(new ListItem(option, option));
            }
            if (StartText != "Initial")
                ddl.Items.Insert(0, new ListItem(StartText, "-1"));
        }

        /// <summary>
        /// The query must return at least two columns: the first becomes each item's value and the
        /// second its text. A header item with value 0 is always inserted, labelled -Select- when
        /// no text is given.
        /// </summary>
        public void BindddlByTable(DropDownList ddl, string TblQuery, string InitialText = "")
        {
            DataTable dt = ConDataAccess.GetDataTable(TblQuery, CommandType.Text);
            ddl.DataSource = dt;
            ddl.DataValueField = dt.Columns[0].ColumnName;
            ddl.DataTextField = dt.Columns[1].ColumnName;
            ddl.DataBind();
            if (InitialText == "")
                InitialText = "-Select-";
            ddl.Items.Insert(0, new ListItem(InitialText, "0"));
        }
    }
}
