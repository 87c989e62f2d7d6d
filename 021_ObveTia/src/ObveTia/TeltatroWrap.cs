namespace ObveTia
{
    /// <summary>
    /// Forwards TeltaTro commands to whatever handlers are attached. Do and Eval throw if no handler
    /// is attached.
    /// </summary>
    public class TeltatroWrap
    {

        public int LastErrorCode = 0;

        public delegate void DoCmdHandler(string sCmd);
        public event DoCmdHandler DoCmd;

        public delegate string EvalCmdHandler(string sCmd);
        public event EvalCmdHandler EvalCmd;


        public virtual void Do(string sCmd)
        {
            DoCmd(sCmd);
        }

        public virtual string Eval(string sCmd)
        {
            return EvalCmd(sCmd);
        }



        public string LastErrorMessage = "";


    }



}
