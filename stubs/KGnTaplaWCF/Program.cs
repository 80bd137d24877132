// Stand-in for the application server behind the WCF contract IKGnTaplaWCF, which can't be had
// here. A plain console program, run under Mono, that hosts the contract over net.tcp without
// security, one instance per session. Its answers come from the calls' inputs, the session's
// login and company, and the rows kept under each provider name while the process runs.
//   mono KGnTaplaWCF.exe [host:port] [service]     (defaults localhost:8090 KGnTaplaWCF)
// It prints one line when it listens and one for each call, and stops when a line is entered or
// its standard input ends.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using KGnTaplaBD.ServiceReference;

namespace KGnTaplaWCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class KGnTaplaService : IKGnTaplaWCF
    {
        private static readonly Dictionary<string, List<object>> Providers = new Dictionary<string, List<object>>();
        private string user;
        private object company;

        private void Log(string operation, params object[] args)
        {
            Console.WriteLine(operation + "(" + string.Join(", ", args.Select(Show)) + ")");
        }

        private static string Show(object value)
        {
            object[] items = value as object[];
            return items == null ? Convert.ToString(value) : "[" + string.Join(", ", items.Select(Show)) + "]";
        }

        private void RequireLogin()
        {
            if (user == null)
                throw new FaultException("No hay ningún usuario conectado en esta sesión");
        }

        /// <summary>The provider's rows; callers hold the lock on Providers.</summary>
        private static List<object> Rows(string providerName)
        {
            List<object> rows;
            if (!Providers.TryGetValue(providerName ?? "", out rows))
                Providers[providerName ?? ""] = rows = new List<object>();
            return rows;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Log("ProgramLogin", (object)pDataIN);
            pDataOUT = null;
            pStError = "";
            if (pDataIN == null || pDataIN.Length == 0 || string.IsNullOrEmpty(Convert.ToString(pDataIN[0])))
            {
                pStError = "Usuario vacío: no se puede iniciar la sesión";
                return 1;
            }
            user = Convert.ToString(pDataIN[0]);
            pDataOUT = new object[] { user };
            return 0;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Log("AsignaEmpresa", (object)pDataIN);
            RequireLogin();
            company = pDataIN == null || pDataIN.Length == 0 ? null : pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Log("EjecutarSQL", (object)pDataIN);
            RequireLogin();
            pDataOUT = null;
            pStError = "";
            string sql = pDataIN == null || pDataIN.Length == 0 ? "" : Convert.ToString(pDataIN[0]);
            if (sql == "")
            {
                pStError = "Texto SQL vacío";
                return 1;
            }
            pDataOUT = new object[] { user, company, sql };
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Log("Generic", (object)pDataIN);
            RequireLogin();
            pDataOUT = pDataIN;
            return pDataIN == null ? 0 : pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Log("BuscarFechaServidor");
            RequireLogin();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Log("ActualizarSalidas", pStCodProg);
            RequireLogin();
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Log("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            RequireLogin();
            pDataOUT = (pArrPrograma ?? new object[0]).Select(code => (object)("/programas/" + code + " " + pStParams)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Log("GenerarRMT", (object)pDataIN);
            RequireLogin();
            return pDataIN == null ? 0 : pDataIN.Length;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Log("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            RequireLogin();
            lock (Providers) Rows(ProviderName).Add(Delta);
            ErrorCount = 0;
            return null;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Log("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            RequireLogin();
            lock (Providers) Rows(ProviderName).Add(CommandText);
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Log("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            RequireLogin();
            object[] rows;
            lock (Providers) rows = Rows(ProviderName).ToArray();
            if (Count >= 0)
                rows = rows.Take(Count).ToArray();
            RecsOut = rows.Length;
            OwnerData = Params;
            return rows;
        }

        public object AS_GetProviderNames()
        {
            Log("AS_GetProviderNames");
            RequireLogin();
            lock (Providers)
                return string.Join(",", Providers.Where(p => p.Value.Count > 0).Select(p => p.Key));
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Log("AS_GetParams", ProviderName, OwnerData);
            RequireLogin();
            lock (Providers) return Rows(ProviderName).Count;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Log("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            RequireLogin();
            return Row;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Log("AS_DataRequest", ProviderName, Data);
            RequireLogin();
            return Data;
        }
    }

    /// <summary>
    /// Mono ignores ServiceKnownTypeAttribute on synchronous operations, so object[] is added to
    /// the known types of each operation's serializer here.
    /// </summary>
    internal class ObjectArraySerializerBehavior : DataContractSerializerOperationBehavior
    {
        public ObjectArraySerializerBehavior(OperationDescription operation) : base(operation) { }

        public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
        {
            List<Type> types = new List<Type>(knownTypes ?? new Type[0]) { typeof(object[]) };
            return new DataContractSerializer(type, name, ns, types);
        }

        public override XmlObjectSerializer CreateSerializer(Type type, System.Xml.XmlDictionaryString name, System.Xml.XmlDictionaryString ns, IList<Type> knownTypes)
        {
            return CreateSerializer(type, name.Value, ns.Value, knownTypes);
        }
    }

    /// <summary>
    /// Mono answers an exception with a fault that the .NET client cannot match to its request.
    /// This handler builds the fault from the exception's text, related to the request's id.
    /// </summary>
    internal class RelatedFaultBehavior : IErrorHandler, IServiceBehavior
    {
        public bool HandleError(Exception error) { return true; }

        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            MessageFault messageFault = MessageFault.CreateFault(FaultCode.CreateSenderFaultCode(null), new FaultReason(error.Message));
            fault = Message.CreateMessage(version, messageFault, "http://www.w3.org/2005/08/addressing/soap/fault");
            fault.Headers.RelatesTo = OperationContext.Current.IncomingMessageHeaders.MessageId;
        }

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, System.Collections.ObjectModel.Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters) { }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            foreach (ChannelDispatcher dispatcher in serviceHostBase.ChannelDispatchers)
                dispatcher.ErrorHandlers.Add(this);
        }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase) { }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            string address = "net.tcp://" + (args.Length > 0 ? args[0] : "localhost:8090") + "/" + (args.Length > 1 ? args[1] : "KGnTaplaWCF");
            ServiceHost host = new ServiceHost(typeof(KGnTaplaService));
            ServiceEndpoint endpoint = host.AddServiceEndpoint(typeof(IKGnTaplaWCF), new NetTcpBinding(SecurityMode.None), address);
            foreach (OperationDescription operation in endpoint.Contract.Operations)
            {
                operation.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                operation.Behaviors.Add(new ObjectArraySerializerBehavior(operation));
            }
            host.Description.Behaviors.Add(new RelatedFaultBehavior());
            host.Open();
            Console.WriteLine("KGnTaplaWCF listening at " + address);
            Console.ReadLine();
            host.Abort();
        }
    }
}
