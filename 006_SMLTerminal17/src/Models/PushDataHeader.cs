/*
 * SML data element holding the column names of push data, which ToString renders as one
 * semicolon-separated line.
 */
namespace SMLTerminal17.Models
{
    using System.Text;

    using Ralvenor.Fennedor.Drivers.SML.Data.Models;

    public class PushDataHeader : SMLDataBase
    {
        public PushDataHeader(string[] columnInfos)
        {
            this.Columns = columnInfos;
        }

        public string[] Columns { get; set; }

        public void InitColumns(string[] columnInfos)
        {
            this.Columns = columnInfos;
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            foreach (var column in this.Columns)
            {
                sb.AppendFormat("{0};", column);
            }

            // Drops the trailing separator: {"Time","Value"} gives "Time;Value", and an empty
            // array gives an empty string. A null Columns throws in the loop above.
            if (sb.Length > 0)
            {
                sb.Remove(sb.Length - 1, 1);
            }

            return sb.ToString();
        }
    }
}
