namespace EUslugiSvc {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://ws.infra.pl/", ConfigurationName="EUslugiSvc.EUslugiLogSoap")]
    public interface EUslugiLogSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ws.infra.pl/EPodatnikLog", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string EPodatnikLog(string pUzytkownik90, string pPodmiot60, string pDeklaracja60, string pNIP40, string pDataCzas50, string pPodpisal90, int pIleDeklaracji);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ws.infra.pl/EPodatnikDajLog", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Data.DataTable EPodatnikDajLog();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ws.infra.pl/EUslugiWpiszLog", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string EUslugiWpiszLog(string pUzytkownik40, string pPodmiot60, string pPracKontrMan30, string pDataCzas50);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ws.infra.pl/EUslugiDajLog", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Data.DataTable EUslugiDajLog();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ws.infra.pl/ZapiszWersjeProgramu", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        bool ZapiszWersjeProgramu(string pProgramId, System.DateTime pDataOd, string pWersjaProg, string pAdresUrl);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ws.infra.pl/DajNajnowszaWersje", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        LoginManagerService.EUslugiSvc.DaneWersji DajNajnowszaWersje(string pProgram);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ws.infra.pl/DajNajnowszaWersjeZData", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        LoginManagerService.EUslugiSvc.DaneWersjiData DajNajnowszaWersjeZData(string pProgram, string idLicencji, string wersjaKlienta);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ws.infra.pl/DajNajnowszaWersjeDoDaty", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        LoginManagerService.EUslugiSvc.DaneWersjiData DajNajnowszaWersjeDoDaty(string pProgram, System.DateTime maxData, string idLicencji, string wersjaKlienta);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ws.infra.pl/ZapiszWersjeFormularzy", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        bool ZapiszWersjeFormularzy(System.DateTime pDataOd, string pWersjaFormularzy, string pAdresUrl);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ws.infra.pl/DajNajnowszeFormularze", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        LoginManagerService.EUslugiSvc.DaneWersji DajNajnowszeFormularze();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ws.infra.pl/ZarejestrujProgram", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string ZarejestrujProgram(string pKluczLicencji);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ws.infra.pl/AktualizujLicencje", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string AktualizujLicencje(string plikLicencji);
    }
}
