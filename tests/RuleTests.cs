/*
 * These tests read, from what KSlIncoaService echoes, how the client converts values before the
 * contract gets them and how failures reach the caller.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

namespace KSlIncoaBD.Tests
{
    // The conversions and error paths that the operations rest on.
    public class RuleTests : ServerTest
    {
        [Fact]
        public void AsGetRecordsSendsParamsAndCommandTextAsTheContractTakesThem()
        {
            Login();
            object parameters = DBNull.Value, owner = null;
            // A DBNull Params arrives as one empty item, shown as "{}", so RecsOut is the smaller
            // of 5 and 1.
            Assert.Equal("{P,SELECT,{}}", Text(Client.AS_GetRecords("P", 5, out int recsOut, 0, "SELECT", ref parameters, ref owner)));
            Assert.Equal(1, recsOut);
            Assert.Equal("", parameters);

            parameters = 5;
            // Show would print "null" for a null CommandText, so the empty gap means it arrived as
            // an empty string; the 5 arrives as a one-item array.
            Assert.Equal("{P,,{5}}", Text(Client.AS_GetRecords("P", 5, out recsOut, 0, null, ref parameters, ref owner)));
            Assert.Equal(1, recsOut);
        }

        [Fact]
        public void DBNullDataIsSentAsOneEmptyItem()
        {
            Login();
            Assert.Equal("{P,{}}", Text(Client.AS_DataRequest("P", DBNull.Value)));
            Assert.Equal(1, Client.Generic(DBNull.Value, out _));
        }

        [Fact]
        public void AsApplyUpdatesReturnsDBNullForANullResult()
        {
            Login();
            object owner = null;
            // "a;b" has no empty row, so the service returns null, which the test expects as
            // DBNull.Value.
            Assert.Same(DBNull.Value, Client.AS_ApplyUpdates("P", "a;b", 10, out int errors, ref owner));
            Assert.Equal(0, errors);
        }

        [Fact]
        public void ACallBeforeSetAppserverFailsAsCOMException()
        {
            var e = Assert.Throws<COMException>(() => Client.Progreso(new object[] { 1 }, out _, out _));
            Assert.StartsWith("System.NullReferenceException", e.Message);
        }

        [Fact]
        public void AnInputThatIsNotAnArrayFailsAsTheCodeSays()
        {
            Login();
            // GenerarRMT's failure is expected as a COMException, but AS_DataRequest's as a bare
            // InvalidCastException.
            var e = Assert.Throws<COMException>(() => Client.GenerarRMT("x"));
            Assert.StartsWith("System.InvalidCastException", e.Message);
            Assert.Throws<InvalidCastException>(() => Client.AS_DataRequest("P", "x"));
        }
    }
}
