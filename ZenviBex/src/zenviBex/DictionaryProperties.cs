using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace zenviBex
{
    /// <summary>
    /// Edits the entries of one dictionary file: every key of its Pconf other than the
    /// dictionary.* header keys, with its value as a string. OK writes the grid into the Pconf
    /// (the caller then renders the file); Cancel leaves the Pconf as it was.
    /// </summary>
    public partial class DictionaryProperties : Form
    {
        static readonly string[] headerKeys = { "dictionary.sn", "dictionary.label", "dictionary.enabled" };

        Pconf dict;

        public DictionaryProperties(Pconf dict)
        {
            InitializeComponent();
            this.dict = dict;
            this.Text = "Dictionary " + dict.Get("dictionary.sn", -1) + " " + dict.Get("dictionary.label", "");
            foreach (string key in dict.Keys.Where(k => !headerKeys.Contains(k)))
                entriesGrid.Rows.Add(key, dict.Get(key, ""));
        }

        private void okBtn_Click(object sender, EventArgs e)
        {
            entriesGrid.EndEdit();
            var entries = new Dictionary<string, string>();
            foreach (DataGridViewRow row in entriesGrid.Rows)
            {
                if (row.IsNewRow)
                    continue;
                string key = (row.Cells[keyColumn.Index].Value ?? "").ToString().Trim();
                entries[key] = (row.Cells[valueColumn.Index].Value ?? "").ToString();
            }

            foreach (string key in dict.Keys.Where(k => !headerKeys.Contains(k)).ToList())
                dict.Remove(key);
            foreach (KeyValuePair<string, string> kv in entries)
                dict.Set(kv.Key, kv.Value, false);

            DialogResult = DialogResult.OK;
        }
    }
}
