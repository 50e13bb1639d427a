using System;
using System.Collections.Generic;
using System.Data.Common;
using VALBERIO.DashUI;

/// <summary>
/// The search half of SearchLookup: keys pairs each result field with the column of the select
/// that fills it; matchField is the field whose text is looked up.
/// </summary>
sealed partial class SearchLookup
{
    /// <summary>
    /// True when f is the field whose text is looked up.
    /// </summary>
    public bool IsMatchField(ICaptureField f)
    {
        return f == matchField;
    }

    /// <summary>
    /// Looks up the text of the match field. The result fields take the values of the first
    /// matching row; with no match they are cleared and false is returned.
    /// </summary>
    public bool Search()
    {
        bool found = false;
        DbDataReader reader = handler.Select(matchField.Text);
        if (reader == null) return false;
        try
        {
            found = reader.Read();
            foreach (KeyValuePair<int, ICaptureField> key in keys)
            {
                key.Value.Text = found && !reader.IsDBNull(key.Key) ? Convert.ToString(reader.GetValue(key.Key)) : string.Empty;
            }
        }
        finally
        {
            reader.Close();
        }
        return found;
    }

    private void ReleaseResources()
    {
        if (handler != null)
        {
            handler.Dispose();
            handler = null;
        }
    }
}
