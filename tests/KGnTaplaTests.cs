using Xunit;

namespace KGnTaplaBD.Tests
{
    public class KGnTaplaTests
    {
        [Fact]
        public void ProgramLogin_GivesTheUserBack_AndAnEmptyUserGetsTheServersText()
        {
            using var server = new StandIn();
            // A null user skips Connect's login, so these calls are the session's first login.
            var tapla = server.Connect(null);

            Assert.Equal(0, tapla.ProgramLogin(new object[] { "ana", "clave" }, out object dataOut, out _));
            Assert.Equal(new object[] { "ana" }, (object[])dataOut);

            Assert.Equal(1, tapla.ProgramLogin(new object[] { "", "clave" }, out _, out string error));
            Assert.Contains("Usuario vacío", error);
            tapla.Dispose();
        }
    }
}
