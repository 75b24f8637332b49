using System;
using System.Collections.ObjectModel;
using System.Net;
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Web;

namespace PELNONO.Solbedex.App.Services
{
    /// <summary>
    /// Answers a request that fails outside the operations (a body that isn't the operation's JSON,
    /// an unknown operation, an exception) with a JSON error and status 500. Without it, Mono's WCF
    /// ends the whole host process while it writes its own fault reply. Named in Web.config as the
    /// "jsonFaults" service behavior.
    /// </summary>
    public class JsonFaultBehavior : BehaviorExtensionElement, IServiceBehavior, IErrorHandler
    {
        public override Type BehaviorType
        {
            get { return typeof(JsonFaultBehavior); }
        }

        protected override object CreateBehavior()
        {
            return new JsonFaultBehavior();
        }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            foreach (ChannelDispatcherBase dispatcher in serviceHostBase.ChannelDispatchers)
                ((ChannelDispatcher)dispatcher).ErrorHandlers.Add(this);
        }

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }

        public bool HandleError(Exception error)
        {
            return true;
        }

        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            fault = Message.CreateMessage(version, "", error.Message, new DataContractJsonSerializer(typeof(string)));
            fault.Properties.Add(WebBodyFormatMessageProperty.Name, new WebBodyFormatMessageProperty(WebContentFormat.Json));
            HttpResponseMessageProperty response = new HttpResponseMessageProperty();
            response.StatusCode = HttpStatusCode.InternalServerError;
            response.Headers[HttpResponseHeader.ContentType] = "application/json; charset=utf-8";
            fault.Properties.Add(HttpResponseMessageProperty.Name, response);
        }
    }
}
