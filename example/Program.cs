// Does the desktop client's part: dotnet run --project example -- host:port service user password
using System;

KGnTaplaBD.KGnTapla tapla = new KGnTaplaBD.KGnTapla();
tapla.Set_Appserver(args[0], args[1]);
int code = tapla.ProgramLogin(new object[] { args[2], args[3] }, out object dataOut, out string error);
Console.WriteLine("ProgramLogin: " + code);
Console.WriteLine(code == 0 ? "Data: " + string.Join(", ", (object[])dataOut) : "Error: " + error);
if (code == 0)
{
    Console.WriteLine("BuscarFechaServidor: " + tapla.BuscarFechaServidor());
    Midas.IAppServer appServer = tapla;
    Console.WriteLine("AS_GetProviderNames: " + appServer.AS_GetProviderNames());
}
tapla.Dispose();
