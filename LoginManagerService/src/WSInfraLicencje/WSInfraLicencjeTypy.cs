using System.Runtime.Serialization;

namespace WSInfraLicencje
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    public class SprawdzStrukturyRequest
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Name = "SprawdzStruktury", Namespace = "http://ws.infra.pl/", Order = 0)]
        public WSInfraLicencje.SprawdzStrukturyRequestBody Body;

        public SprawdzStrukturyRequest()
        {
        }

        public SprawdzStrukturyRequest(WSInfraLicencje.SprawdzStrukturyRequestBody Body)
        {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://ws.infra.pl/")]
    public class SprawdzStrukturyRequestBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public string pPassword;

        public SprawdzStrukturyRequestBody()
        {
        }

        public SprawdzStrukturyRequestBody(string pPassword)
        {
            this.pPassword = pPassword;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    public class SprawdzStrukturyResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Name = "SprawdzStrukturyResponse", Namespace = "http://ws.infra.pl/", Order = 0)]
        public WSInfraLicencje.SprawdzStrukturyResponseBody Body;

        public SprawdzStrukturyResponse()
        {
        }

        public SprawdzStrukturyResponse(WSInfraLicencje.SprawdzStrukturyResponseBody Body)
        {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://ws.infra.pl/")]
    public class SprawdzStrukturyResponseBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public string SprawdzStrukturyResult;

        public SprawdzStrukturyResponseBody()
        {
        }

        public SprawdzStrukturyResponseBody(string SprawdzStrukturyResult)
        {
            this.SprawdzStrukturyResult = SprawdzStrukturyResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    public class SlSystemyDoWSRequest
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Name = "SlSystemyDoWS", Namespace = "http://ws.infra.pl/", Order = 0)]
        public WSInfraLicencje.SlSystemyDoWSRequestBody Body;

        public SlSystemyDoWSRequest()
        {
        }

        public SlSystemyDoWSRequest(WSInfraLicencje.SlSystemyDoWSRequestBody Body)
        {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://ws.infra.pl/")]
    public class SlSystemyDoWSRequestBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public string pPassword;

        [DataMember(EmitDefaultValue = false, Order = 1)]
        public WSSystem[] pSystemy;

        public SlSystemyDoWSRequestBody()
        {
        }

        public SlSystemyDoWSRequestBody(string pPassword, WSSystem[] pSystemy)
        {
            this.pPassword = pPassword;
            this.pSystemy = pSystemy;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    public class SlSystemyDoWSResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Name = "SlSystemyDoWSResponse", Namespace = "http://ws.infra.pl/", Order = 0)]
        public WSInfraLicencje.SlSystemyDoWSResponseBody Body;

        public SlSystemyDoWSResponse()
        {
        }

        public SlSystemyDoWSResponse(WSInfraLicencje.SlSystemyDoWSResponseBody Body)
        {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://ws.infra.pl/")]
    public class SlSystemyDoWSResponseBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public string SlSystemyDoWSResult;

        public SlSystemyDoWSResponseBody()
        {
        }

        public SlSystemyDoWSResponseBody(string SlSystemyDoWSResult)
        {
            this.SlSystemyDoWSResult = SlSystemyDoWSResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    public class KontrahentDoWSRequest
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Name = "KontrahentDoWS", Namespace = "http://ws.infra.pl/", Order = 0)]
        public WSInfraLicencje.KontrahentDoWSRequestBody Body;

        public KontrahentDoWSRequest()
        {
        }

        public KontrahentDoWSRequest(WSInfraLicencje.KontrahentDoWSRequestBody Body)
        {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://ws.infra.pl/")]
    public class KontrahentDoWSRequestBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public string pPassword;

        [DataMember(EmitDefaultValue = false, Order = 1)]
        public WSKontrahent pKontrahent;

        public KontrahentDoWSRequestBody()
        {
        }

        public KontrahentDoWSRequestBody(string pPassword, WSKontrahent pKontrahent)
        {
            this.pPassword = pPassword;
            this.pKontrahent = pKontrahent;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    public class KontrahentDoWSResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Name = "KontrahentDoWSResponse", Namespace = "http://ws.infra.pl/", Order = 0)]
        public WSInfraLicencje.KontrahentDoWSResponseBody Body;

        public KontrahentDoWSResponse()
        {
        }

        public KontrahentDoWSResponse(WSInfraLicencje.KontrahentDoWSResponseBody Body)
        {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://ws.infra.pl/")]
    public class KontrahentDoWSResponseBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public string KontrahentDoWSResult;

        public KontrahentDoWSResponseBody()
        {
        }

        public KontrahentDoWSResponseBody(string KontrahentDoWSResult)
        {
            this.KontrahentDoWSResult = KontrahentDoWSResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    public class UsunPlatnosciWSRequest
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Name = "UsunPlatnosciWS", Namespace = "http://ws.infra.pl/", Order = 0)]
        public WSInfraLicencje.UsunPlatnosciWSRequestBody Body;

        public UsunPlatnosciWSRequest()
        {
        }

        public UsunPlatnosciWSRequest(WSInfraLicencje.UsunPlatnosciWSRequestBody Body)
        {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://ws.infra.pl/")]
    public class UsunPlatnosciWSRequestBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public string pPassword;

        public UsunPlatnosciWSRequestBody()
        {
        }

        public UsunPlatnosciWSRequestBody(string pPassword)
        {
            this.pPassword = pPassword;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    public class UsunPlatnosciWSResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Name = "UsunPlatnosciWSResponse", Namespace = "http://ws.infra.pl/", Order = 0)]
        public WSInfraLicencje.UsunPlatnosciWSResponseBody Body;

        public UsunPlatnosciWSResponse()
        {
        }

        public UsunPlatnosciWSResponse(WSInfraLicencje.UsunPlatnosciWSResponseBody Body)
        {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://ws.infra.pl/")]
    public class UsunPlatnosciWSResponseBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public string UsunPlatnosciWSResult;

        public UsunPlatnosciWSResponseBody()
        {
        }

        public UsunPlatnosciWSResponseBody(string UsunPlatnosciWSResult)
        {
            this.UsunPlatnosciWSResult = UsunPlatnosciWSResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    public class KthPlatnosciDoWSRequest
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Name = "KthPlatnosciDoWS", Namespace = "http://ws.infra.pl/", Order = 0)]
        public WSInfraLicencje.KthPlatnosciDoWSRequestBody Body;

        public KthPlatnosciDoWSRequest()
        {
        }

        public KthPlatnosciDoWSRequest(WSInfraLicencje.KthPlatnosciDoWSRequestBody Body)
        {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://ws.infra.pl/")]
    public class KthPlatnosciDoWSRequestBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public string pPassword;

        [DataMember(EmitDefaultValue = false, Order = 1)]
        public WSKthPlatnosc pPlatnosc;

        public KthPlatnosciDoWSRequestBody()
        {
        }

        public KthPlatnosciDoWSRequestBody(string pPassword, WSKthPlatnosc pPlatnosc)
        {
            this.pPassword = pPassword;
            this.pPlatnosc = pPlatnosc;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    public class KthPlatnosciDoWSResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Name = "KthPlatnosciDoWSResponse", Namespace = "http://ws.infra.pl/", Order = 0)]
        public WSInfraLicencje.KthPlatnosciDoWSResponseBody Body;

        public KthPlatnosciDoWSResponse()
        {
        }

        public KthPlatnosciDoWSResponse(WSInfraLicencje.KthPlatnosciDoWSResponseBody Body)
        {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://ws.infra.pl/")]
    public class KthPlatnosciDoWSResponseBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public string KthPlatnosciDoWSResult;

        public KthPlatnosciDoWSResponseBody()
        {
        }

        public KthPlatnosciDoWSResponseBody(string KthPlatnosciDoWSResult)
        {
            this.KthPlatnosciDoWSResult = KthPlatnosciDoWSResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    public class WyczyscBazeWSRequest
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Name = "WyczyscBazeWS", Namespace = "http://ws.infra.pl/", Order = 0)]
        public WSInfraLicencje.WyczyscBazeWSRequestBody Body;

        public WyczyscBazeWSRequest()
        {
        }

        public WyczyscBazeWSRequest(WSInfraLicencje.WyczyscBazeWSRequestBody Body)
        {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://ws.infra.pl/")]
    public class WyczyscBazeWSRequestBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public string pPassword;

        public WyczyscBazeWSRequestBody()
        {
        }

        public WyczyscBazeWSRequestBody(string pPassword)
        {
            this.pPassword = pPassword;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    public class WyczyscBazeWSResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Name = "WyczyscBazeWSResponse", Namespace = "http://ws.infra.pl/", Order = 0)]
        public WSInfraLicencje.WyczyscBazeWSResponseBody Body;

        public WyczyscBazeWSResponse()
        {
        }

        public WyczyscBazeWSResponse(WSInfraLicencje.WyczyscBazeWSResponseBody Body)
        {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://ws.infra.pl/")]
    public class WyczyscBazeWSResponseBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public string WyczyscBazeWSResult;

        public WyczyscBazeWSResponseBody()
        {
        }

        public WyczyscBazeWSResponseBody(string WyczyscBazeWSResult)
        {
            this.WyczyscBazeWSResult = WyczyscBazeWSResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    public class KthSystemyDoWSRequest
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Name = "KthSystemyDoWS", Namespace = "http://ws.infra.pl/", Order = 0)]
        public WSInfraLicencje.KthSystemyDoWSRequestBody Body;

        public KthSystemyDoWSRequest()
        {
        }

        public KthSystemyDoWSRequest(WSInfraLicencje.KthSystemyDoWSRequestBody Body)
        {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://ws.infra.pl/")]
    public class KthSystemyDoWSRequestBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public string pPassword;

        [DataMember(EmitDefaultValue = false, Order = 1)]
        public WSKthSystem[] pSystemy;

        public KthSystemyDoWSRequestBody()
        {
        }

        public KthSystemyDoWSRequestBody(string pPassword, WSKthSystem[] pSystemy)
        {
            this.pPassword = pPassword;
            this.pSystemy = pSystemy;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    public class KthSystemyDoWSResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Name = "KthSystemyDoWSResponse", Namespace = "http://ws.infra.pl/", Order = 0)]
        public WSInfraLicencje.KthSystemyDoWSResponseBody Body;

        public KthSystemyDoWSResponse()
        {
        }

        public KthSystemyDoWSResponse(WSInfraLicencje.KthSystemyDoWSResponseBody Body)
        {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://ws.infra.pl/")]
    public class KthSystemyDoWSResponseBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public string KthSystemyDoWSResult;

        public KthSystemyDoWSResponseBody()
        {
        }

        public KthSystemyDoWSResponseBody(string KthSystemyDoWSResult)
        {
            this.KthSystemyDoWSResult = KthSystemyDoWSResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    public class DajSlSystemyRequest
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Name = "DajSlSystemy", Namespace = "http://ws.infra.pl/", Order = 0)]
        public WSInfraLicencje.DajSlSystemyRequestBody Body;

        public DajSlSystemyRequest()
        {
        }

        public DajSlSystemyRequest(WSInfraLicencje.DajSlSystemyRequestBody Body)
        {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://ws.infra.pl/")]
    public class DajSlSystemyRequestBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public string pPassword;

        public DajSlSystemyRequestBody()
        {
        }

        public DajSlSystemyRequestBody(string pPassword)
        {
            this.pPassword = pPassword;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    public class DajSlSystemyResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Name = "DajSlSystemyResponse", Namespace = "http://ws.infra.pl/", Order = 0)]
        public WSInfraLicencje.DajSlSystemyResponseBody Body;

        public DajSlSystemyResponse()
        {
        }

        public DajSlSystemyResponse(WSInfraLicencje.DajSlSystemyResponseBody Body)
        {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://ws.infra.pl/")]
    public class DajSlSystemyResponseBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public WSSystem[] DajSlSystemyResult;

        public DajSlSystemyResponseBody()
        {
        }

        public DajSlSystemyResponseBody(WSSystem[] DajSlSystemyResult)
        {
            this.DajSlSystemyResult = DajSlSystemyResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    public class DajKontrahentaRequest
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Name = "DajKontrahenta", Namespace = "http://ws.infra.pl/", Order = 0)]
        public WSInfraLicencje.DajKontrahentaRequestBody Body;

        public DajKontrahentaRequest()
        {
        }

        public DajKontrahentaRequest(WSInfraLicencje.DajKontrahentaRequestBody Body)
        {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://ws.infra.pl/")]
    public class DajKontrahentaRequestBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public string pPassword;

        [DataMember(EmitDefaultValue = false, Order = 1)]
        public string pRdKth;

        [DataMember(EmitDefaultValue = false, Order = 2)]
        public string pSlKth;

        public DajKontrahentaRequestBody()
        {
        }

        public DajKontrahentaRequestBody(string pPassword, string pRdKth, string pSlKth)
        {
            this.pPassword = pPassword;
            this.pRdKth = pRdKth;
            this.pSlKth = pSlKth;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    public class DajKontrahentaResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Name = "DajKontrahentaResponse", Namespace = "http://ws.infra.pl/", Order = 0)]
        public WSInfraLicencje.DajKontrahentaResponseBody Body;

        public DajKontrahentaResponse()
        {
        }

        public DajKontrahentaResponse(WSInfraLicencje.DajKontrahentaResponseBody Body)
        {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://ws.infra.pl/")]
    public class DajKontrahentaResponseBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public WSKontrahent DajKontrahentaResult;

        public DajKontrahentaResponseBody()
        {
        }

        public DajKontrahentaResponseBody(WSKontrahent DajKontrahentaResult)
        {
            this.DajKontrahentaResult = DajKontrahentaResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    public class DajPlatnosciKontrahentaRequest
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Name = "DajPlatnosciKontrahenta", Namespace = "http://ws.infra.pl/", Order = 0)]
        public WSInfraLicencje.DajPlatnosciKontrahentaRequestBody Body;

        public DajPlatnosciKontrahentaRequest()
        {
        }

        public DajPlatnosciKontrahentaRequest(WSInfraLicencje.DajPlatnosciKontrahentaRequestBody Body)
        {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://ws.infra.pl/")]
    public class DajPlatnosciKontrahentaRequestBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public string pPassword;

        [DataMember(EmitDefaultValue = false, Order = 1)]
        public string pRdKth;

        [DataMember(EmitDefaultValue = false, Order = 2)]
        public string pSlKth;

        public DajPlatnosciKontrahentaRequestBody()
        {
        }

        public DajPlatnosciKontrahentaRequestBody(string pPassword, string pRdKth, string pSlKth)
        {
            this.pPassword = pPassword;
            this.pRdKth = pRdKth;
            this.pSlKth = pSlKth;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    public class DajPlatnosciKontrahentaResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Name = "DajPlatnosciKontrahentaResponse", Namespace = "http://ws.infra.pl/", Order = 0)]
        public WSInfraLicencje.DajPlatnosciKontrahentaResponseBody Body;

        public DajPlatnosciKontrahentaResponse()
        {
        }

        public DajPlatnosciKontrahentaResponse(WSInfraLicencje.DajPlatnosciKontrahentaResponseBody Body)
        {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://ws.infra.pl/")]
    public class DajPlatnosciKontrahentaResponseBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public WSKthPlatnosc DajPlatnosciKontrahentaResult;

        public DajPlatnosciKontrahentaResponseBody()
        {
        }

        public DajPlatnosciKontrahentaResponseBody(WSKthPlatnosc DajPlatnosciKontrahentaResult)
        {
            this.DajPlatnosciKontrahentaResult = DajPlatnosciKontrahentaResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    public class DajSystemyKontrahentaRequest
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Name = "DajSystemyKontrahenta", Namespace = "http://ws.infra.pl/", Order = 0)]
        public WSInfraLicencje.DajSystemyKontrahentaRequestBody Body;

        public DajSystemyKontrahentaRequest()
        {
        }

        public DajSystemyKontrahentaRequest(WSInfraLicencje.DajSystemyKontrahentaRequestBody Body)
        {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://ws.infra.pl/")]
    public class DajSystemyKontrahentaRequestBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public string pPassword;

        [DataMember(EmitDefaultValue = false, Order = 1)]
        public string pRdKth;

        [DataMember(EmitDefaultValue = false, Order = 2)]
        public string pSlKth;

        public DajSystemyKontrahentaRequestBody()
        {
        }

        public DajSystemyKontrahentaRequestBody(string pPassword, string pRdKth, string pSlKth)
        {
            this.pPassword = pPassword;
            this.pRdKth = pRdKth;
            this.pSlKth = pSlKth;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    public class DajSystemyKontrahentaResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Name = "DajSystemyKontrahentaResponse", Namespace = "http://ws.infra.pl/", Order = 0)]
        public WSInfraLicencje.DajSystemyKontrahentaResponseBody Body;

        public DajSystemyKontrahentaResponse()
        {
        }

        public DajSystemyKontrahentaResponse(WSInfraLicencje.DajSystemyKontrahentaResponseBody Body)
        {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://ws.infra.pl/")]
    public class DajSystemyKontrahentaResponseBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public WSKthSystem[] DajSystemyKontrahentaResult;

        public DajSystemyKontrahentaResponseBody()
        {
        }

        public DajSystemyKontrahentaResponseBody(WSKthSystem[] DajSystemyKontrahentaResult)
        {
            this.DajSystemyKontrahentaResult = DajSystemyKontrahentaResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    public class DajLicencjeInfraRequest
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Name = "DajLicencjeInfra", Namespace = "http://ws.infra.pl/", Order = 0)]
        public WSInfraLicencje.DajLicencjeInfraRequestBody Body;

        public DajLicencjeInfraRequest()
        {
        }

        public DajLicencjeInfraRequest(WSInfraLicencje.DajLicencjeInfraRequestBody Body)
        {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://ws.infra.pl/")]
    public class DajLicencjeInfraRequestBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public byte[] plikLicencji;

        public DajLicencjeInfraRequestBody()
        {
        }

        public DajLicencjeInfraRequestBody(byte[] plikLicencji)
        {
            this.plikLicencji = plikLicencji;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    public class DajLicencjeInfraResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Name = "DajLicencjeInfraResponse", Namespace = "http://ws.infra.pl/", Order = 0)]
        public WSInfraLicencje.DajLicencjeInfraResponseBody Body;

        public DajLicencjeInfraResponse()
        {
        }

        public DajLicencjeInfraResponse(WSInfraLicencje.DajLicencjeInfraResponseBody Body)
        {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://ws.infra.pl/")]
    public class DajLicencjeInfraResponseBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public DajLicencjeWynik DajLicencjeInfraResult;

        public DajLicencjeInfraResponseBody()
        {
        }

        public DajLicencjeInfraResponseBody(DajLicencjeWynik DajLicencjeInfraResult)
        {
            this.DajLicencjeInfraResult = DajLicencjeInfraResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    public class DajLicencjeUKORequest
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Name = "DajLicencjeUKO", Namespace = "http://ws.infra.pl/", Order = 0)]
        public WSInfraLicencje.DajLicencjeUKORequestBody Body;

        public DajLicencjeUKORequest()
        {
        }

        public DajLicencjeUKORequest(WSInfraLicencje.DajLicencjeUKORequestBody Body)
        {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://ws.infra.pl/")]
    public class DajLicencjeUKORequestBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public byte[] plikLicencji;

        public DajLicencjeUKORequestBody()
        {
        }

        public DajLicencjeUKORequestBody(byte[] plikLicencji)
        {
            this.plikLicencji = plikLicencji;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    public class DajLicencjeUKOResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Name = "DajLicencjeUKOResponse", Namespace = "http://ws.infra.pl/", Order = 0)]
        public WSInfraLicencje.DajLicencjeUKOResponseBody Body;

        public DajLicencjeUKOResponse()
        {
        }

        public DajLicencjeUKOResponse(WSInfraLicencje.DajLicencjeUKOResponseBody Body)
        {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://ws.infra.pl/")]
    public class DajLicencjeUKOResponseBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public DajLicencjeWynik DajLicencjeUKOResult;

        public DajLicencjeUKOResponseBody()
        {
        }

        public DajLicencjeUKOResponseBody(DajLicencjeWynik DajLicencjeUKOResult)
        {
            this.DajLicencjeUKOResult = DajLicencjeUKOResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    public class DajLicencjeAktualizacjeRequest
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Name = "DajLicencjeAktualizacje", Namespace = "http://ws.infra.pl/", Order = 0)]
        public WSInfraLicencje.DajLicencjeAktualizacjeRequestBody Body;

        public DajLicencjeAktualizacjeRequest()
        {
        }

        public DajLicencjeAktualizacjeRequest(WSInfraLicencje.DajLicencjeAktualizacjeRequestBody Body)
        {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://ws.infra.pl/")]
    public class DajLicencjeAktualizacjeRequestBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public byte[] plikLicencji;

        public DajLicencjeAktualizacjeRequestBody()
        {
        }

        public DajLicencjeAktualizacjeRequestBody(byte[] plikLicencji)
        {
            this.plikLicencji = plikLicencji;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    public class DajLicencjeAktualizacjeResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Name = "DajLicencjeAktualizacjeResponse", Namespace = "http://ws.infra.pl/", Order = 0)]
        public WSInfraLicencje.DajLicencjeAktualizacjeResponseBody Body;

        public DajLicencjeAktualizacjeResponse()
        {
        }

        public DajLicencjeAktualizacjeResponse(WSInfraLicencje.DajLicencjeAktualizacjeResponseBody Body)
        {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://ws.infra.pl/")]
    public class DajLicencjeAktualizacjeResponseBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public DajLicencjeWynik DajLicencjeAktualizacjeResult;

        public DajLicencjeAktualizacjeResponseBody()
        {
        }

        public DajLicencjeAktualizacjeResponseBody(DajLicencjeWynik DajLicencjeAktualizacjeResult)
        {
            this.DajLicencjeAktualizacjeResult = DajLicencjeAktualizacjeResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    public class GenerujLicencjeInfraRequest
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Name = "GenerujLicencjeInfra", Namespace = "http://ws.infra.pl/", Order = 0)]
        public WSInfraLicencje.GenerujLicencjeInfraRequestBody Body;

        public GenerujLicencjeInfraRequest()
        {
        }

        public GenerujLicencjeInfraRequest(WSInfraLicencje.GenerujLicencjeInfraRequestBody Body)
        {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    public class GenerujLicencjeInfraResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Name = "GenerujLicencjeInfraResponse", Namespace = "http://ws.infra.pl/", Order = 0)]
        public WSInfraLicencje.GenerujLicencjeInfraResponseBody Body;

        public GenerujLicencjeInfraResponse()
        {
        }

        public GenerujLicencjeInfraResponse(WSInfraLicencje.GenerujLicencjeInfraResponseBody Body)
        {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://ws.infra.pl/")]
    public class GenerujLicencjeInfraResponseBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public byte[] GenerujLicencjeInfraResult;

        public GenerujLicencjeInfraResponseBody()
        {
        }

        public GenerujLicencjeInfraResponseBody(byte[] GenerujLicencjeInfraResult)
        {
            this.GenerujLicencjeInfraResult = GenerujLicencjeInfraResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    public class GenerujLicencjeUKORequest
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Name = "GenerujLicencjeUKO", Namespace = "http://ws.infra.pl/", Order = 0)]
        public WSInfraLicencje.GenerujLicencjeUKORequestBody Body;

        public GenerujLicencjeUKORequest()
        {
        }

        public GenerujLicencjeUKORequest(WSInfraLicencje.GenerujLicencjeUKORequestBody Body)
        {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    public class GenerujLicencjeUKOResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Name = "GenerujLicencjeUKOResponse", Namespace = "http://ws.infra.pl/", Order = 0)]
        public WSInfraLicencje.GenerujLicencjeUKOResponseBody Body;

        public GenerujLicencjeUKOResponse()
        {
        }

        public GenerujLicencjeUKOResponse(WSInfraLicencje.GenerujLicencjeUKOResponseBody Body)
        {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://ws.infra.pl/")]
    public class GenerujLicencjeUKOResponseBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public byte[] GenerujLicencjeUKOResult;

        public GenerujLicencjeUKOResponseBody()
        {
        }

        public GenerujLicencjeUKOResponseBody(byte[] GenerujLicencjeUKOResult)
        {
            this.GenerujLicencjeUKOResult = GenerujLicencjeUKOResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    public class GenerujLicencjeAktualizacjeRequest
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Name = "GenerujLicencjeAktualizacje", Namespace = "http://ws.infra.pl/", Order = 0)]
        public WSInfraLicencje.GenerujLicencjeAktualizacjeRequestBody Body;

        public GenerujLicencjeAktualizacjeRequest()
        {
        }

        public GenerujLicencjeAktualizacjeRequest(WSInfraLicencje.GenerujLicencjeAktualizacjeRequestBody Body)
        {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    public class GenerujLicencjeAktualizacjeResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Name = "GenerujLicencjeAktualizacjeResponse", Namespace = "http://ws.infra.pl/", Order = 0)]
        public WSInfraLicencje.GenerujLicencjeAktualizacjeResponseBody Body;

        public GenerujLicencjeAktualizacjeResponse()
        {
        }

        public GenerujLicencjeAktualizacjeResponse(WSInfraLicencje.GenerujLicencjeAktualizacjeResponseBody Body)
        {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://ws.infra.pl/")]
    public class GenerujLicencjeAktualizacjeResponseBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public byte[] GenerujLicencjeAktualizacjeResult;

        public GenerujLicencjeAktualizacjeResponseBody()
        {
        }

        public GenerujLicencjeAktualizacjeResponseBody(byte[] GenerujLicencjeAktualizacjeResult)
        {
            this.GenerujLicencjeAktualizacjeResult = GenerujLicencjeAktualizacjeResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Namespace = "http://ws.infra.pl/")]
    public class DajLicencjeWynik
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public byte[] PlikLicencji;

        [DataMember(EmitDefaultValue = false, Order = 1)]
        public string Komentarz;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Namespace = "http://ws.infra.pl/")]
    public class WSSystem
    {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Namespace = "http://ws.infra.pl/")]
    public class WSKontrahent
    {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Namespace = "http://ws.infra.pl/")]
    public class WSKthPlatnosc
    {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Namespace = "http://ws.infra.pl/")]
    public class WSKthSystem
    {
    }
}
