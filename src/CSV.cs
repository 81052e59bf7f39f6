using System.Collections.Generic;
using System.Text;

/// <summary>
/// CSV text to a table of rows of cells. Cells are separated by commas; a quoted cell may hold
/// commas, line breaks and doubled quotes (""), which stand for one quote. Rows end with CRLF, LF
/// or CR.
/// </summary>
public static class CSV
{
    public static List<List<string>> Decode(string text)
    {
        List<List<string>> table = new List<List<string>>();
        if (string.IsNullOrEmpty(text))
        {
            return table;
        }

        List<string> row = new List<string>();
        StringBuilder cell = new StringBuilder();
        bool inQuotes = false;
        int i = 0;

        // A byte order mark left at the start would stick to the first header name.
        if (text[0] == '\uFEFF')
        {
            i = 1;
        }

        while (i < text.Length)
        {
            char c = text[i];
            if (inQuotes)
            {
                if (c == '"')
                {
                    if (i + 1 < text.Length && text[i + 1] == '"')
                    {
                        cell.Append('"');
                        i++;
                    }
                    else
                    {
                        inQuotes = false;
                    }
                }
                else
                {
                    cell.Append(c);
                }
            }
            else if (c == '"')
            {
                inQuotes = true;
            }
            else if (c == ',')
            {
                row.Add(cell.ToString());
                cell.Length = 0;
            }
            else if (c == '\r' || c == '\n')
            {
                if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                {
                    i++;
                }

                row.Add(cell.ToString());
                cell.Length = 0;
                table.Add(row);
                row = new List<string>();
            }
            else
            {
                cell.Append(c);
            }

            i++;
        }

        // The last row has no line break after it; a break at the very end adds no empty row.
        if (row.Count > 0 || cell.Length > 0 || inQuotes || !EndsWithLineBreak(text))
        {
            row.Add(cell.ToString());
            table.Add(row);
        }

        return table;
    }

    static bool EndsWithLineBreak(string text)
    {
        char last = text[text.Length - 1];
        return last == '\n' || last == '\r';
    }
}
