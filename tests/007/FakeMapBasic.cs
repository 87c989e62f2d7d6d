using System.Collections.Generic;
using MIGIS4Mobile;

namespace Tests.GIS4Mobile
{
    // The host side of the add-in's wrapper: answers the MapBasic expressions a test gives it, row by
    // row for a table walked with fetch first/next, and keeps the statements it is sent.
    class FakeMapBasic : TeltatroWrap
    {
        public readonly List<string> Done = new List<string>();
        public readonly Dictionary<string, string> Answers = new Dictionary<string, string>();
        public readonly List<Dictionary<string, string>> Rows = new List<Dictionary<string, string>>();
        // A statement that starts with this text fails with host error 1.
        public string Fails;
        int _row;

        public override void Do(string sCmd)
        {
            Done.Add(sCmd);
            LastErrorCode = Fails != null && sCmd.StartsWith(Fails) ? 1 : 0;
            LastErrorMessage = LastErrorCode == 0 ? "" : "failed";
            if (sCmd.StartsWith("fetch first"))
                _row = 0;
            else if (sCmd.StartsWith("fetch next"))
                _row++;
        }

        public override string Eval(string sCmd)
        {
            string value;
            if (sCmd.StartsWith("EOT("))
                return _row < Rows.Count ? "F" : "T";
            if (_row < Rows.Count && Rows[_row].TryGetValue(sCmd, out value))
                return value;
            return Answers.TryGetValue(sCmd, out value) ? value : "";
        }
    }
}
