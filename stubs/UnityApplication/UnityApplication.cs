// Stand-in for the ERP's COM object server, a host program these machines lack: just enough
// for a caller to run. Login and data objects always succeed; the ERP database it names is
// the one on the SQL Server stand-in (stubs/SqlServer) at 127.0.0.1.
namespace UnityObjects
{
    public class UnityApplication : IUnityApplication
    {
        public int FirmNr, PeriodNr;

        public bool LoggedIn { get; private set; }

        public bool Login(string UserName, string Password, int FirmNr, int PeriodNr = 0)
        {
            this.FirmNr = FirmNr;
            this.PeriodNr = PeriodNr;
            return LoggedIn = true;
        }

        public void Disconnect() { LoggedIn = false; }

        public Data NewDataObject(DataObjectType DataObject) { return new DataObject(); }

        public string GetLastErrorString() { return ""; }

        public void GetDBConnInfo(out string UserName, out string Password, out int DBType, out string serverName,
            out string DBName, out string DBOwner, out int trnSup, out string cnfgPassW)
        {
            UserName = "sa"; Password = "sifre"; DBType = 0; serverName = "127.0.0.1";
            DBName = "erp"; DBOwner = "dbo"; trnSup = 0; cnfgPassW = "";
        }
    }

    public class DataObject : Data
    {
        public DataFields DataFields { get; } = new DataFieldsObject();
        public ValidateErrors ValidateErrors { get; } = new ValidateErrorsObject();
        public int ErrorCode { get { return 0; } }
        public string ErrorDesc { get { return ""; } }
        public void New() { }
        public bool Post() { return true; }
    }

    public class DataFieldsObject : DataFields { }

    public class ValidateErrorsObject : ValidateErrors { }
}
