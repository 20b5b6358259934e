namespace Forest.Licencje.Extensions {
    
    /// <summary>
    /// Kontrakt usługi rejestracji kodów rozszerzeń, z którą łączy się RegistrationServiceClient.
    /// </summary>
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://insert.com.pl/webservices/RegistrationService", ConfigurationName="Forest.Licencje.Extensions.RegistrationService")]
    public interface RegistrationService {
        
        /// <summary>
        /// ReplyAction "*" accepts a reply with any action; the result is read from the element
        /// named "response", so that name must match the service's reply.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://insert.com.pl/webservices/RegistrationService/registerExtension", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="response")]
        Forest.Licencje.Extensions.response registerExtension(string licenseCode, string extensionCode);
    }
    
    /// <summary>Status odpowiedzi usługi rejestracji.</summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://insert.com.pl/webservices/RegistrationService")]
    public enum status {
        /// <summary>
        /// XmlSerializer writes and reads enum members by name, so renaming OK or ERROR breaks
        /// reading the service's status.
        /// </summary>
        OK,
        ERROR,
    }
}
