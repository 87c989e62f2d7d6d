/*
 * Passes commands on through events: Do and Eval call whichever DoCmd and EvalCmd handlers a host
 * attached, and that host fills LastErrorCode and LastErrorMessage for CheckResult to read.
 */
using GIS4Mobile;

namespace MIGIS4Mobile
{
    public class TeltatroWrap
    {

   #region callbackdoc
        public delegate void DoCmdHandler(string sCmd);
        public event DoCmdHandler DoCmd;
        public delegate string EvalCmdHandler(string sCmd);
        public event EvalCmdHandler EvalCmd;
        #endregion
        public int LastErrorCode;
        public string LastErrorMessage = "";

        public virtual void Do(string sCmd)
        {
            DoCmd(sCmd);
        }
        public virtual string Eval(string sCmd)
        {
            return EvalCmd(sCmd);
        }
    }
}
