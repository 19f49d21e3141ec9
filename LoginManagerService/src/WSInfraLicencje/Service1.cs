using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceProcess;
using System.IO.Compression;
using ZensaRex;
using WSInfraLicencje;
using System.Xml.Serialization;
using System.ServiceModel.Description;
using Quartz;
using Quartz.Impl;
using LoginManagerService.EUslugiSvc;
using System.Security.Cryptography;
using InfraAktualizacjaContracts;
using ICSharpCode.SharpZipLib.Zip;
using FluentFTP;
using System.Configuration.Install;

namespace WSInfraLicencje
{
    /// <summary>
    /// Klasa wygenerowana przez narzędzie svcutil.exe, aby przechowywac informacje dotyczące operacji usług.
    /// Tworzenie tej klasy odbyło się na podstawie WSDL dostarczonego operacji GenerujLicencjeInfra.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://ws.infra.pl/")]
    public class GenerujLicencjeInfraRequestBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public string pPassword;

        [DataMember(EmitDefaultValue = false, Order = 1)]
        public string pRdKth;

        [DataMember(EmitDefaultValue = false, Order = 2)]
        public string pSlKth;

        [DataMember(EmitDefaultValue = false, Order = 3)]
        public string pIdLokalizacji;

        public GenerujLicencjeInfraRequestBody()
        {
        }

        public GenerujLicencjeInfraRequestBody(string pPassword, string pRdKth, string pSlKth, string pIdLokalizacji)
        {
            this.pPassword = pPassword;
            this.pRdKth = pRdKth;
            this.pSlKth = pSlKth;
            this.pIdLokalizacji = pIdLokalizacji;
        }
    }

    /// <summary>
    /// Klasa wygenerowana przez narzędzie svcutil.exe, aby przechowywac informacje dotyczące operacji usług.
    /// Tworzenie tej klasy odbyło się na podstawie WSDL dostarczonego operacji GenerujLicencjeUKO.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://ws.infra.pl/")]
    public class GenerujLicencjeUKORequestBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public string pPassword;

        [DataMember(EmitDefaultValue = false, Order = 1)]
        public string pRdKth;

        [DataMember(EmitDefaultValue = false, Order = 2)]
        public string pSlKth;

        [DataMember(EmitDefaultValue = false, Order = 3)]
        public string pIdLokalizacji;

        public GenerujLicencjeUKORequestBody()
        {
        }

        public GenerujLicencjeUKORequestBody(string pPassword, string pRdKth, string pSlKth, string pIdLokalizacji)
        {
            this.pPassword = pPassword;
            this.pRdKth = pRdKth;
            this.pSlKth = pSlKth;
            this.pIdLokalizacji = pIdLokalizacji;
        }
    }

    /// <summary>
    /// Klasa wygenerowana przez narzędzie svcutil.exe, aby przechowywac informacje dotyczące operacji usług.
    /// Tworzenie tej klasy odbyło się na podstawie WSDL dostarczonego operacji GenerujLicencjeAktualizacje.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://ws.infra.pl/")]
    public class GenerujLicencjeAktualizacjeRequestBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public string pPassword;

        [DataMember(EmitDefaultValue = false, Order = 1)]
        public string pRdKth;

        [DataMember(EmitDefaultValue = false, Order = 2)]
        public string pSlKth;

        [DataMember(EmitDefaultValue = false, Order = 3)]
        public string pIdLokalizacji;

        public GenerujLicencjeAktualizacjeRequestBody()
        {
        }

        public GenerujLicencjeAktualizacjeRequestBody(string pPassword, string pRdKth, string pSlKth, string pIdLokalizacji)
        {
            this.pPassword = pPassword;
            this.pRdKth = pRdKth;
            this.pSlKth = pSlKth;
            this.pIdLokalizacji = pIdLokalizacji;
        }
    }

    /// <summary>
    /// Klasa wygenerowana przez narzędzie svcutil.exe, aby przechowywac informacje dotyczące operacji usług.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class WSInfraLicencjeSoapClient : System.ServiceModel.ClientBase<WSInfraLicencjeSoap>, WSInfraLicencjeSoap
    {

        public WSInfraLicencjeSoapClient()
        {
        }

        public WSInfraLicencjeSoapClient(string endpointConfigurationName) :
                base(endpointConfigurationName)
        {
        }

        public WSInfraLicencjeSoapClient(string endpointConfigurationName, string remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public WSInfraLicencjeSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public WSInfraLicencjeSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress)
        {
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        WSInfraLicencje.SprawdzStrukturyResponse WSInfraLicencje.WSInfraLicencjeSoap.SprawdzStruktury(WSInfraLicencje.SprawdzStrukturyRequest request)
        {
            return base.Channel.SprawdzStruktury(request);
        }

        public string SprawdzStruktury(string pPassword)
        {
            WSInfraLicencje.SprawdzStrukturyRequest inValue = new WSInfraLicencje.SprawdzStrukturyRequest();
            inValue.Body = new WSInfraLicencje.SprawdzStrukturyRequestBody();
            inValue.Body.pPassword = pPassword;
            WSInfraLicencje.SprawdzStrukturyResponse retVal = ((WSInfraLicencje.WSInfraLicencjeSoap)(this)).SprawdzStruktury(inValue);
            return retVal.Body.SprawdzStrukturyResult;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        WSInfraLicencje.SlSystemyDoWSResponse WSInfraLicencje.WSInfraLicencjeSoap.SlSystemyDoWS(WSInfraLicencje.SlSystemyDoWSRequest request)
        {
            return base.Channel.SlSystemyDoWS(request);
        }

        public string SlSystemyDoWS(string pPassword, WSSystem[] pSystemy)
        {
            WSInfraLicencje.SlSystemyDoWSRequest inValue = new WSInfraLicencje.SlSystemyDoWSRequest();
            inValue.Body = new WSInfraLicencje.SlSystemyDoWSRequestBody();
            inValue.Body.pPassword = pPassword;
            inValue.Body.pSystemy = pSystemy;
            WSInfraLicencje.SlSystemyDoWSResponse retVal = ((WSInfraLicencje.WSInfraLicencjeSoap)(this)).SlSystemyDoWS(inValue);
            return retVal.Body.SlSystemyDoWSResult;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        WSInfraLicencje.KontrahentDoWSResponse WSInfraLicencje.WSInfraLicencjeSoap.KontrahentDoWS(WSInfraLicencje.KontrahentDoWSRequest request)
        {
            return base.Channel.KontrahentDoWS(request);
        }

        public string KontrahentDoWS(string pPassword, WSKontrahent pKontrahent)
        {
            WSInfraLicencje.KontrahentDoWSRequest inValue = new WSInfraLicencje.KontrahentDoWSRequest();
            inValue.Body = new WSInfraLicencje.KontrahentDoWSRequestBody();
            inValue.Body.pPassword = pPassword;
            inValue.Body.pKontrahent = pKontrahent;
            WSInfraLicencje.KontrahentDoWSResponse retVal = ((WSInfraLicencje.WSInfraLicencjeSoap)(this)).KontrahentDoWS(inValue);
            return retVal.Body.KontrahentDoWSResult;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        WSInfraLicencje.UsunPlatnosciWSResponse WSInfraLicencje.WSInfraLicencjeSoap.UsunPlatnosciWS(WSInfraLicencje.UsunPlatnosciWSRequest request)
        {
            return base.Channel.UsunPlatnosciWS(request);
        }

        public string UsunPlatnosciWS(string pPassword)
        {
            WSInfraLicencje.UsunPlatnosciWSRequest inValue = new WSInfraLicencje.UsunPlatnosciWSRequest();
            inValue.Body = new WSInfraLicencje.UsunPlatnosciWSRequestBody();
            inValue.Body.pPassword = pPassword;
            WSInfraLicencje.UsunPlatnosciWSResponse retVal = ((WSInfraLicencje.WSInfraLicencjeSoap)(this)).UsunPlatnosciWS(inValue);
            return retVal.Body.UsunPlatnosciWSResult;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        WSInfraLicencje.KthPlatnosciDoWSResponse WSInfraLicencje.WSInfraLicencjeSoap.KthPlatnosciDoWS(WSInfraLicencje.KthPlatnosciDoWSRequest request)
        {
            return base.Channel.KthPlatnosciDoWS(request);
        }

        public string KthPlatnosciDoWS(string pPassword, WSKthPlatnosc pPlatnosc)
        {
            WSInfraLicencje.KthPlatnosciDoWSRequest inValue = new WSInfraLicencje.KthPlatnosciDoWSRequest();
            inValue.Body = new WSInfraLicencje.KthPlatnosciDoWSRequestBody();
            inValue.Body.pPassword = pPassword;
            inValue.Body.pPlatnosc = pPlatnosc;
            WSInfraLicencje.KthPlatnosciDoWSResponse retVal = ((WSInfraLicencje.WSInfraLicencjeSoap)(this)).KthPlatnosciDoWS(inValue);
            return retVal.Body.KthPlatnosciDoWSResult;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        WSInfraLicencje.WyczyscBazeWSResponse WSInfraLicencje.WSInfraLicencjeSoap.WyczyscBazeWS(WSInfraLicencje.WyczyscBazeWSRequest request)
        {
            return base.Channel.WyczyscBazeWS(request);
        }

        public string WyczyscBazeWS(string pPassword)
        {
            WSInfraLicencje.WyczyscBazeWSRequest inValue = new WSInfraLicencje.WyczyscBazeWSRequest();
            inValue.Body = new WSInfraLicencje.WyczyscBazeWSRequestBody();
            inValue.Body.pPassword = pPassword;
            WSInfraLicencje.WyczyscBazeWSResponse retVal = ((WSInfraLicencje.WSInfraLicencjeSoap)(this)).WyczyscBazeWS(inValue);
            return retVal.Body.WyczyscBazeWSResult;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        WSInfraLicencje.KthSystemyDoWSResponse WSInfraLicencje.WSInfraLicencjeSoap.KthSystemyDoWS(WSInfraLicencje.KthSystemyDoWSRequest request)
        {
            return base.Channel.KthSystemyDoWS(request);
        }

        public string KthSystemyDoWS(string pPassword, WSKthSystem[] pSystemy)
        {
            WSInfraLicencje.KthSystemyDoWSRequest inValue = new WSInfraLicencje.KthSystemyDoWSRequest();
            inValue.Body = new WSInfraLicencje.KthSystemyDoWSRequestBody();
            inValue.Body.pPassword = pPassword;
            inValue.Body.pSystemy = pSystemy;
            WSInfraLicencje.KthSystemyDoWSResponse retVal = ((WSInfraLicencje.WSInfraLicencjeSoap)(this)).KthSystemyDoWS(inValue);
            return retVal.Body.KthSystemyDoWSResult;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        WSInfraLicencje.DajSlSystemyResponse WSInfraLicencje.WSInfraLicencjeSoap.DajSlSystemy(WSInfraLicencje.DajSlSystemyRequest request)
        {
            return base.Channel.DajSlSystemy(request);
        }

        public WSSystem[] DajSlSystemy(string pPassword)
        {
            WSInfraLicencje.DajSlSystemyRequest inValue = new WSInfraLicencje.DajSlSystemyRequest();
            inValue.Body = new WSInfraLicencje.DajSlSystemyRequestBody();
            inValue.Body.pPassword = pPassword;
            WSInfraLicencje.DajSlSystemyResponse retVal = ((WSInfraLicencje.WSInfraLicencjeSoap)(this)).DajSlSystemy(inValue);
            return retVal.Body.DajSlSystemyResult;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        WSInfraLicencje.DajKontrahentaResponse WSInfraLicencje.WSInfraLicencjeSoap.DajKontrahenta(WSInfraLicencje.DajKontrahentaRequest request)
        {
            return base.Channel.DajKontrahenta(request);
        }

        public WSKontrahent DajKontrahenta(string pPassword, string pRdKth, string pSlKth)
        {
            WSInfraLicencje.DajKontrahentaRequest inValue = new WSInfraLicencje.DajKontrahentaRequest();
            inValue.Body = new WSInfraLicencje.DajKontrahentaRequestBody();
            inValue.Body.pPassword = pPassword;
            inValue.Body.pRdKth = pRdKth;
            inValue.Body.pSlKth = pSlKth;
            WSInfraLicencje.DajKontrahentaResponse retVal = ((WSInfraLicencje.WSInfraLicencjeSoap)(this)).DajKontrahenta(inValue);
            return retVal.Body.DajKontrahentaResult;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        WSInfraLicencje.DajPlatnosciKontrahentaResponse WSInfraLicencje.WSInfraLicencjeSoap.DajPlatnosciKontrahenta(WSInfraLicencje.DajPlatnosciKontrahentaRequest request)
        {
            return base.Channel.DajPlatnosciKontrahenta(request);
        }

        public WSKthPlatnosc DajPlatnosciKontrahenta(string pPassword, string pRdKth, string pSlKth)
        {
            WSInfraLicencje.DajPlatnosciKontrahentaRequest inValue = new WSInfraLicencje.DajPlatnosciKontrahentaRequest();
            inValue.Body = new WSInfraLicencje.DajPlatnosciKontrahentaRequestBody();
            inValue.Body.pPassword = pPassword;
            inValue.Body.pRdKth = pRdKth;
            inValue.Body.pSlKth = pSlKth;
            WSInfraLicencje.DajPlatnosciKontrahentaResponse retVal = ((WSInfraLicencje.WSInfraLicencjeSoap)(this)).DajPlatnosciKontrahenta(inValue);
            return retVal.Body.DajPlatnosciKontrahentaResult;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        WSInfraLicencje.DajSystemyKontrahentaResponse WSInfraLicencje.WSInfraLicencjeSoap.DajSystemyKontrahenta(WSInfraLicencje.DajSystemyKontrahentaRequest request)
        {
            return base.Channel.DajSystemyKontrahenta(request);
        }

        public WSKthSystem[] DajSystemyKontrahenta(string pPassword, string pRdKth, string pSlKth)
        {
            WSInfraLicencje.DajSystemyKontrahentaRequest inValue = new WSInfraLicencje.DajSystemyKontrahentaRequest();
            inValue.Body = new WSInfraLicencje.DajSystemyKontrahentaRequestBody();
            inValue.Body.pPassword = pPassword;
            inValue.Body.pRdKth = pRdKth;
            inValue.Body.pSlKth = pSlKth;
            WSInfraLicencje.DajSystemyKontrahentaResponse retVal = ((WSInfraLicencje.WSInfraLicencjeSoap)(this)).DajSystemyKontrahenta(inValue);
            return retVal.Body.DajSystemyKontrahentaResult;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        WSInfraLicencje.DajLicencjeInfraResponse WSInfraLicencje.WSInfraLicencjeSoap.DajLicencjeInfra(WSInfraLicencje.DajLicencjeInfraRequest request)
        {
            return base.Channel.DajLicencjeInfra(request);
        }

        public WSInfraLicencje.DajLicencjeWynik DajLicencjeInfra(byte[] plikLicencji)
        {
            WSInfraLicencje.DajLicencjeInfraRequest inValue = new WSInfraLicencje.DajLicencjeInfraRequest();
            inValue.Body = new WSInfraLicencje.DajLicencjeInfraRequestBody();
            inValue.Body.plikLicencji = plikLicencji;
            WSInfraLicencje.DajLicencjeInfraResponse retVal = ((WSInfraLicencje.WSInfraLicencjeSoap)(this)).DajLicencjeInfra(inValue);
            return retVal.Body.DajLicencjeInfraResult;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        WSInfraLicencje.DajLicencjeUKOResponse WSInfraLicencje.WSInfraLicencjeSoap.DajLicencjeUKO(WSInfraLicencje.DajLicencjeUKORequest request)
        {
            return base.Channel.DajLicencjeUKO(request);
        }

        public WSInfraLicencje.DajLicencjeWynik DajLicencjeUKO(byte[] plikLicencji)
        {
            WSInfraLicencje.DajLicencjeUKORequest inValue = new WSInfraLicencje.DajLicencjeUKORequest();
            inValue.Body = new WSInfraLicencje.DajLicencjeUKORequestBody();
            inValue.Body.plikLicencji = plikLicencji;
            WSInfraLicencje.DajLicencjeUKOResponse retVal = ((WSInfraLicencje.WSInfraLicencjeSoap)(this)).DajLicencjeUKO(inValue);
            return retVal.Body.DajLicencjeUKOResult;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        WSInfraLicencje.DajLicencjeAktualizacjeResponse WSInfraLicencje.WSInfraLicencjeSoap.DajLicencjeAktualizacje(WSInfraLicencje.DajLicencjeAktualizacjeRequest request)
        {
            return base.Channel.DajLicencjeAktualizacje(request);
        }

        public WSInfraLicencje.DajLicencjeWynik DajLicencjeAktualizacje(byte[] plikLicencji)
        {
            WSInfraLicencje.DajLicencjeAktualizacjeRequest inValue = new WSInfraLicencje.DajLicencjeAktualizacjeRequest();
            inValue.Body = new WSInfraLicencje.DajLicencjeAktualizacjeRequestBody();
            inValue.Body.plikLicencji = plikLicencji;
            WSInfraLicencje.DajLicencjeAktualizacjeResponse retVal = ((WSInfraLicencje.WSInfraLicencjeSoap)(this)).DajLicencjeAktualizacje(inValue);
            return retVal.Body.DajLicencjeAktualizacjeResult;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        WSInfraLicencje.GenerujLicencjeInfraResponse WSInfraLicencje.WSInfraLicencjeSoap.GenerujLicencjeInfra(WSInfraLicencje.GenerujLicencjeInfraRequest request)
        {
            return base.Channel.GenerujLicencjeInfra(request);
        }

        public byte[] GenerujLicencjeInfra(string pPassword, string pRdKth, string pSlKth, string pIdLokalizacji)
        {
            WSInfraLicencje.GenerujLicencjeInfraRequest inValue = new WSInfraLicencje.GenerujLicencjeInfraRequest();
            inValue.Body = new WSInfraLicencje.GenerujLicencjeInfraRequestBody();
            inValue.Body.pPassword = pPassword;
            inValue.Body.pRdKth = pRdKth;
            inValue.Body.pSlKth = pSlKth;
            inValue.Body.pIdLokalizacji = pIdLokalizacji;
            WSInfraLicencje.GenerujLicencjeInfraResponse retVal = ((WSInfraLicencje.WSInfraLicencjeSoap)(this)).GenerujLicencjeInfra(inValue);
            return retVal.Body.GenerujLicencjeInfraResult;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        WSInfraLicencje.GenerujLicencjeUKOResponse WSInfraLicencje.WSInfraLicencjeSoap.GenerujLicencjeUKO(WSInfraLicencje.GenerujLicencjeUKORequest request)
        {
            return base.Channel.GenerujLicencjeUKO(request);
        }

        public byte[] GenerujLicencjeUKO(string pPassword, string pRdKth, string pSlKth, string pIdLokalizacji)
        {
            WSInfraLicencje.GenerujLicencjeUKORequest inValue = new WSInfraLicencje.GenerujLicencjeUKORequest();
            inValue.Body = new WSInfraLicencje.GenerujLicencjeUKORequestBody();
            inValue.Body.pPassword = pPassword;
            inValue.Body.pRdKth = pRdKth;
            inValue.Body.pSlKth = pSlKth;
            inValue.Body.pIdLokalizacji = pIdLokalizacji;
            WSInfraLicencje.GenerujLicencjeUKOResponse retVal = ((WSInfraLicencje.WSInfraLicencjeSoap)(this)).GenerujLicencjeUKO(inValue);
            return retVal.Body.GenerujLicencjeUKOResult;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        WSInfraLicencje.GenerujLicencjeAktualizacjeResponse WSInfraLicencje.WSInfraLicencjeSoap.GenerujLicencjeAktualizacje(WSInfraLicencje.GenerujLicencjeAktualizacjeRequest request)
        {
            return base.Channel.GenerujLicencjeAktualizacje(request);
        }

        public byte[] GenerujLicencjeAktualizacje(string pPassword, string pRdKth, string pSlKth, string pIdLokalizacji)
        {
            WSInfraLicencje.GenerujLicencjeAktualizacjeRequest inValue = new WSInfraLicencje.GenerujLicencjeAktualizacjeRequest();
            inValue.Body = new WSInfraLicencje.GenerujLicencjeAktualizacjeRequestBody();
            inValue.Body.pPassword = pPassword;
            inValue.Body.pRdKth = pRdKth;
            inValue.Body.pSlKth = pSlKth;
            inValue.Body.pIdLokalizacji = pIdLokalizacji;
            WSInfraLicencje.GenerujLicencjeAktualizacjeResponse retVal = ((WSInfraLicencje.WSInfraLicencjeSoap)(this)).GenerujLicencjeAktualizacje(inValue);
            return retVal.Body.GenerujLicencjeAktualizacjeResult;
        }
    }
}

namespace EUslugiSvc
{
    /// <summary>
    /// Klasa wygenerowana przez narzędzie svcutil.exe, aby przechowywac informacje dotyczące operacji usług.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class EUslugiLogSoapClient : System.ServiceModel.ClientBase<EUslugiLogSoap>, EUslugiLogSoap
    {

        public EUslugiLogSoapClient()
        {
        }

        public EUslugiLogSoapClient(string endpointConfigurationName) :
                base(endpointConfigurationName)
        {
        }

        public EUslugiLogSoapClient(string endpointConfigurationName, string remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public EUslugiLogSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public EUslugiLogSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress)
        {
        }

        public string EPodatnikLog(string pUzytkownik90, string pPodmiot60, string pDeklaracja60, string pNIP40, string pDataCzas50, string pPodpisal90, int pIleDeklaracji)
        {
            return base.Channel.EPodatnikLog(pUzytkownik90, pPodmiot60, pDeklaracja60, pNIP40, pDataCzas50, pPodpisal90, pIleDeklaracji);
        }

        public System.Data.DataTable EPodatnikDajLog()
        {
            return base.Channel.EPodatnikDajLog();
        }

        public string EUslugiWpiszLog(string pUzytkownik40, string pPodmiot60, string pPracKontrMan30, string pDataCzas50)
        {
            return base.Channel.EUslugiWpiszLog(pUzytkownik40, pPodmiot60, pPracKontrMan30, pDataCzas50);
        }

        public System.Data.DataTable EUslugiDajLog()
        {
            return base.Channel.EUslugiDajLog();
        }

        public bool ZapiszWersjeProgramu(string pProgramId, System.DateTime pDataOd, string pWersjaProg, string pAdresUrl)
        {
            return base.Channel.ZapiszWersjeProgramu(pProgramId, pDataOd, pWersjaProg, pAdresUrl);
        }

        public LoginManagerService.EUslugiSvc.DaneWersji DajNajnowszaWersje(string pProgram)
        {
            return base.Channel.DajNajnowszaWersje(pProgram);
        }

        public LoginManagerService.EUslugiSvc.DaneWersjiData DajNajnowszaWersjeZData(string pProgram, string idLicencji, string wersjaKlienta)
        {
            return base.Channel.DajNajnowszaWersjeZData(pProgram, idLicencji, wersjaKlienta);
        }

        public LoginManagerService.EUslugiSvc.DaneWersjiData DajNajnowszaWersjeDoDaty(string pProgram, System.DateTime maxData, string idLicencji, string wersjaKlienta)
        {
            return base.Channel.DajNajnowszaWersjeDoDaty(pProgram, maxData, idLicencji, wersjaKlienta);
        }

        public bool ZapiszWersjeFormularzy(System.DateTime pDataOd, string pWersjaFormularzy, string pAdresUrl)
        {
            return base.Channel.ZapiszWersjeFormularzy(pDataOd, pWersjaFormularzy, pAdresUrl);
        }

        public LoginManagerService.EUslugiSvc.DaneWersji DajNajnowszeFormularze()
        {
            return base.Channel.DajNajnowszeFormularze();
        }

        public string ZarejestrujProgram(string pKluczLicencji)
        {
            return base.Channel.ZarejestrujProgram(pKluczLicencji);
        }

        public string AktualizujLicencje(string plikLicencji)
        {
            return base.Channel.AktualizujLicencje(plikLicencji);
        }
    }
}
