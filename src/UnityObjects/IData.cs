/*
 * Declares COM interop contracts for an external COM server. IUnityApplication covers login,
 * disconnect, creating data objects and reading errors and database connection details. The
 * objects it creates are typed as Data, which adds nothing to IData's members. DispId and Guid
 * values must match the server's own ids.
 */
namespace UnityObjects
{
	using System;
	using System.ComponentModel;
	using System.Reflection;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using System.Runtime.InteropServices.ComTypes;
	using System.Security;
        /// <summary>
        /// DefaultMember makes DataFields the default member for late-bound access.
        /// </summary>
        [ComImport, DefaultMember("DataFields"), Guid("44674094-1CE2-4E84-B5CE-4B161FE2E0C4")]
        public interface IData
        {
            [DispId(0)]
            DataFields DataFields { [DispId(0)] [return: MarshalAs(UnmanagedType.Interface)] get; }

            [DispId(7)]
            int ErrorCode { [DispId(7)] get; }

            [DispId(10)]
            void New();
            [DispId(11)]
            bool Post();

            [DispId(13)]
            ValidateErrors ValidateErrors { [DispId(13)] [return: MarshalAs(UnmanagedType.Interface)] get; }

            [DispId(23)]
            string ErrorDesc { [DispId(23)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        }
   
      
                [ComImport, Guid("2CA7467C-17A1-414C-ABA5-262D8B8ABD38")]
                public interface IUnityApplication
                {
                    [DispId(9)]
                    bool LoggedIn { [DispId(9)] get; }
                    [DispId(6)]
                    void Disconnect();
                    /// <summary>
                    /// PeriodNr is optional and defaults to 0; the user name and password are
                    /// marshalled as BSTRs.
                    /// </summary>
                    [DispId(17)]
                    bool Login([In, MarshalAs(UnmanagedType.BStr)] string UserName,
                                  [In, MarshalAs(UnmanagedType.BStr)] string Password,
                        [In] int FirmNr,
                        [In] int PeriodNr = 0
                        );
                    /// <summary>
                    /// The DataObjectType value passes through unchanged, so enum values must equal
                    /// the server's numbering.
                    /// </summary>
                    [DispId(2)]
                    [return: MarshalAs(UnmanagedType.Interface)]
                    Data NewDataObject([In] DataObjectType DataObject);
                    [DispId(23)]
                    [return: MarshalAs(UnmanagedType.BStr)]
                    string GetLastErrorString();
                    /// <summary>
                    /// Returns every detail through out parameters, strings as BSTRs and DBType and
                    /// trnSup as ints.
                    /// </summary>
                    [DispId(26)]
                    void GetDBConnInfo([MarshalAs(UnmanagedType.BStr)] out string UserName,
                        [MarshalAs(UnmanagedType.BStr)] out string Password,
                        out int DBType, [MarshalAs(UnmanagedType.BStr)] out string serverName,
                        [MarshalAs(UnmanagedType.BStr)] out string DBName,
                        [MarshalAs(UnmanagedType.BStr)] out string DBOwner,
                        out int trnSup,
                        [MarshalAs(UnmanagedType.BStr)] out string cnfgPassW
                        );
                }
                /// <summary>
                /// Shares IData's Guid, so it names the same COM interface.
                /// </summary>
                [ComImport, Guid("44674094-1CE2-4E84-B5CE-4B161FE2E0C4")]
                public interface Data : IData { }

                /// <summary>
                /// Declared empty and without ComImport, so a returned DataFields exposes no
                /// members here.
                /// </summary>
                public interface DataFields { }

                public interface ValidateErrors { }

                public enum DataObjectType
                {
                    /// <summary>
                    /// The only object type this enum defines.
                    /// </summary>
                    doSalesInvoice = 19
                }
}
