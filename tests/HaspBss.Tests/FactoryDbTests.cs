/*
 * Checks how raw failure results become FdbReturnCode values: TranslateServerError parses server
 * text and keeps that raw text in LastErrorCode, and TranslateInvokerError maps invoker return
 * codes. ServerStatusTranslation relies on state the translator keeps between calls, so its
 * asserts must run in the order written.
 */
using Aladdin.VendorCenter.FactoryDB;
using PRILEREN.CCF;
using Xunit;

namespace HaspBss.Tests
{
    public class FactoryDbTests
    {
        [Fact]
        public void ServerStatusTranslation()
        {
            int number = (int)FdbReturnCode.FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB;
            // Spaces around the number are tolerated. Text that is not a number, or null, gives
            // FDB_UNSPECIFIED.
            Assert.Equal(FdbReturnCode.FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB, ErrorTranslator.TranslateServerError(" " + number + " "));
            Assert.Equal(FdbReturnCode.FDB_UNSPECIFIED, ErrorTranslator.TranslateServerError("4a"));
            Assert.Equal("4a", ErrorTranslator.LastErrorCode);
            Assert.Equal(FdbReturnCode.FDB_UNSPECIFIED, ErrorTranslator.TranslateServerError(null));

            // A time-out colours every later error until a success clears it.
            Assert.Equal(FdbReturnCode.FDB_SERVER_SESSION_TIME_RUN_OUT,
                ErrorTranslator.TranslateServerError(((int)FdbReturnCode.FDB_SERVER_SESSION_TIME_RUN_OUT).ToString()));
            // While the time-out is remembered, a parameter-missing code still reads as a
            // time-out, until the "0" below clears it.
            Assert.Equal(FdbReturnCode.FDB_SERVER_SESSION_TIME_RUN_OUT, ErrorTranslator.TranslateServerError(number.ToString()));
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, ErrorTranslator.TranslateServerError("0"));
            Assert.Equal(FdbReturnCode.FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB, ErrorTranslator.TranslateServerError(number.ToString()));
        }

        [Fact]
        public void InvokerCodeTranslation()
        {
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, ErrorTranslator.TranslateInvokerError(MsgInvoker.ReturnCode.SRM_INVOKER_SUCCESS));
            Assert.Equal(FdbReturnCode.FDB_INVOKER_SERVER_ERROR, ErrorTranslator.TranslateInvokerError(MsgInvoker.ReturnCode.SRM_INVOKER_SERVER_ERROR));
            Assert.Equal(FdbReturnCode.FDB_INVOKER_LOGIN_FAILED, ErrorTranslator.TranslateInvokerError(MsgInvoker.ReturnCode.SRM_INVOKER_LOGIN_FAILED));
            // A bad request has no counterpart of its own and falls back to FDB_GENERAL_ERROR.
            Assert.Equal(FdbReturnCode.FDB_GENERAL_ERROR, ErrorTranslator.TranslateInvokerError(MsgInvoker.ReturnCode.SRM_INVOKER_BAD_REQUEST));
        }
    }
}
