using System;
using System.ServiceModel;

namespace WSInfraLicencje
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace = "http://ws.infra.pl/", ConfigurationName = "WSInfraLicencje.WSInfraLicencjeSoap")]
    public interface WSInfraLicencjeSoap
    {

        [System.ServiceModel.OperationContractAttribute(Action = "http://ws.infra.pl/SprawdzStruktury", ReplyAction = "*")]
        SprawdzStrukturyResponse SprawdzStruktury(SprawdzStrukturyRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://ws.infra.pl/SlSystemyDoWS", ReplyAction = "*")]
        SlSystemyDoWSResponse SlSystemyDoWS(SlSystemyDoWSRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://ws.infra.pl/KontrahentDoWS", ReplyAction = "*")]
        KontrahentDoWSResponse KontrahentDoWS(KontrahentDoWSRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://ws.infra.pl/UsunPlatnosciWS", ReplyAction = "*")]
        UsunPlatnosciWSResponse UsunPlatnosciWS(UsunPlatnosciWSRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://ws.infra.pl/KthPlatnosciDoWS", ReplyAction = "*")]
        KthPlatnosciDoWSResponse KthPlatnosciDoWS(KthPlatnosciDoWSRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://ws.infra.pl/WyczyscBazeWS", ReplyAction = "*")]
        WyczyscBazeWSResponse WyczyscBazeWS(WyczyscBazeWSRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://ws.infra.pl/KthSystemyDoWS", ReplyAction = "*")]
        KthSystemyDoWSResponse KthSystemyDoWS(KthSystemyDoWSRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://ws.infra.pl/DajSlSystemy", ReplyAction = "*")]
        DajSlSystemyResponse DajSlSystemy(DajSlSystemyRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://ws.infra.pl/DajKontrahenta", ReplyAction = "*")]
        DajKontrahentaResponse DajKontrahenta(DajKontrahentaRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://ws.infra.pl/DajPlatnosciKontrahenta", ReplyAction = "*")]
        DajPlatnosciKontrahentaResponse DajPlatnosciKontrahenta(DajPlatnosciKontrahentaRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://ws.infra.pl/DajSystemyKontrahenta", ReplyAction = "*")]
        DajSystemyKontrahentaResponse DajSystemyKontrahenta(DajSystemyKontrahentaRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://ws.infra.pl/DajLicencjeInfra", ReplyAction = "*")]
        DajLicencjeInfraResponse DajLicencjeInfra(DajLicencjeInfraRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://ws.infra.pl/DajLicencjeUKO", ReplyAction = "*")]
        DajLicencjeUKOResponse DajLicencjeUKO(DajLicencjeUKORequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://ws.infra.pl/DajLicencjeAktualizacje", ReplyAction = "*")]
        DajLicencjeAktualizacjeResponse DajLicencjeAktualizacje(DajLicencjeAktualizacjeRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://ws.infra.pl/GenerujLicencjeInfra", ReplyAction = "*")]
        GenerujLicencjeInfraResponse GenerujLicencjeInfra(GenerujLicencjeInfraRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://ws.infra.pl/GenerujLicencjeUKO", ReplyAction = "*")]
        GenerujLicencjeUKOResponse GenerujLicencjeUKO(GenerujLicencjeUKORequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://ws.infra.pl/GenerujLicencjeAktualizacje", ReplyAction = "*")]
        GenerujLicencjeAktualizacjeResponse GenerujLicencjeAktualizacje(GenerujLicencjeAktualizacjeRequest request);
    }

}
