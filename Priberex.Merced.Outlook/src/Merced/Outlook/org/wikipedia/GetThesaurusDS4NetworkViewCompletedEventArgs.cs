namespace Priberex.Merced.Outlook.org.wikipedia {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void GetThesaurusDS4NetworkViewCompletedEventHandler(object sender, GetThesaurusDS4NetworkViewCompletedEventArgs e);
}
