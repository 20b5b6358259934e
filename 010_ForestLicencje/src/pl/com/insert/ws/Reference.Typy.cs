namespace Forest.Licencje.pl.com.insert.ws {
    
    /// <summary>Zdarzenia zakończenia wywołań asynchronicznych RegistrationVerifierService.</summary>
    public delegate void addProgramInfosCompletedEventHandler(object sender, addProgramInfosCompletedEventArgs e);
    
    /// <summary>
    /// The getProgramReports and getProgramReports2 calls each have their own handler and
    /// event-args type.
    /// </summary>
    public delegate void getProgramReportsCompletedEventHandler(object sender, getProgramReportsCompletedEventArgs e);
    
    public delegate void getProgramReports2CompletedEventHandler(object sender, getProgramReports2CompletedEventArgs e);
    
    /// <summary>Rodzaj abonamentu w raporcie programu (SubscriptionInfo.type).</summary>
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://insert.com.pl/webservices/RegistrationVerifier/xsd")]
    public enum SubscriptionType {
        /// <summary>
        /// The member name is the SOAP value itself; renaming it breaks reading
        /// SubscriptionInfo.type from a report.
        /// </summary>
        standard,
    }
}
