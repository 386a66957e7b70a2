using System.Collections.Generic;
using System.Text;

/// <summary>
/// Splits CSV text into rows of fields. A quoted field may hold commas, line breaks and doubled
/// quotes; blank lines are left out.
/// </summary>
public static class CSV
{
    public static List<string[]> Decode(string content)
    {
        List<string[]> rows = new List<string[]>();
        List<string> row = new List<string>();
        StringBuilder field = new StringBuilder();
        bool quoted = false;
        for (int i = 0; i < content.Length; i++)
        {
            char c = content[i];
            if (quoted)
            {
                quoted = ReadQuoted(content, ref i, field);
            }
            else if (c == '"')
            {
                quoted = true;
            }
            else if (c == ',')
            {
                EndField(row, field);
            }
            else if (c == '\n')
            {
                EndRow(rows, row, field);
            }
            else if (c != '\r')
            {
                field.Append(c);
            }
        }
        EndRow(rows, row, field);
        return rows;
    }

    /// <summary>
    /// Takes the character at i inside quotes; returns false at the closing quote.
    /// </summary>
    static bool ReadQuoted(string content, ref int i, StringBuilder field)
    {
        if (content[i] != '"')
        {
            field.Append(content[i]);
            return true;
        }
        if (i + 1 < content.Length && content[i + 1] == '"')
        {
            field.Append('"');
            i++;
            return true;
        }
        return false;
    }

    static void EndField(List<string> row, StringBuilder field)
    {
        row.Add(field.ToString());
        field.Length = 0;
    }

    static void EndRow(List<string[]> rows, List<string> row, StringBuilder field)
    {
        if (row.Count > 0 || field.Length > 0)
        {
            EndField(row, field);
            rows.Add(row.ToArray());
        }
        row.Clear();
    }
}
