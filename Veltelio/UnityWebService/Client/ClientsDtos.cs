/*
 * Holds the JSON bodies for the client routes and the FileResponse wrapper for raw file answers.
 * Newtonsoft serializes the request classes and leaves out any property whose value is null. The
 * classes without fields serialize as an empty JSON object.
 */
namespace Veltelio.UnityWebService.Client
{
    using System = global::System;
    using System.Collections.Generic;

    public class CreateLogEntryRequest
    {
        /// <summary>
        /// NullValueHandling.Ignore drops a null Level from the JSON instead of writing null; every
        /// property in this file is marked the same way.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Level", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Level { get; set; }

        [Newtonsoft.Json.JsonProperty("Message", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Message { get; set; }

        [Newtonsoft.Json.JsonProperty("Details", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Details { get; set; }
    }

    public class CreateEventTelemetryRequest
    {
        [Newtonsoft.Json.JsonProperty("Name", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Name { get; set; }

        /// <summary>
        /// Properties travels as a JSON object of string keys and string values, and a null
        /// dictionary is left out.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Properties", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public IDictionary<string, string> Properties { get; set; }
    }

    public class ReportStatusRequest
    {
        [Newtonsoft.Json.JsonProperty("Status", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Status { get; set; }
    }

    /// <summary>
    /// The event to raise: the same fields as an active event (AlarmEntryDto).
    /// </summary>
    public class RaiseEventRequest : AlarmEntryDto
    {
    }

    /// <summary>
    /// A file the server sent back: its status code and content. Disposing it frees the response.
    /// </summary>
    public class FileResponse : System.IDisposable
    {
        /// <summary>
        /// The response object handed in with the stream, kept so that Dispose can release it after
        /// the stream.
        /// </summary>
        private readonly System.IDisposable _response;

        public FileResponse(int statusCode, System.IO.Stream stream, System.IDisposable response)
        {
            StatusCode = statusCode;
            Stream = stream;
            _response = response;
        }

        public int StatusCode { get; }

        public System.IO.Stream Stream { get; }

        /// <summary>
        /// Disposes the stream first and then the response, skipping either one if it is null.
        /// Callers must dispose the FileResponse once they have read the stream.
        /// </summary>
        public void Dispose()
        {
            Stream?.Dispose();
            _response?.Dispose();
        }
    }

    // Answers and requests of IClientsClient that nothing reads into yet.
    public class CreateTraceTelemetryRequest { }
    /// <summary>
    /// A class with no fields serializes as {} when sent as a body, and a response read into one
    /// keeps none of the server's fields.
    /// </summary>
    public class CreatePageViewTelemetryRequest { }
    public class CreateDependencyTelemetryRequest { }
    public class UpdateSiteSelection { }
    public class ClientPushRegistration { }
    public class GetClientConfigurationResponse { }
    public class RegisterClientForSipResponse { }
    public class GetClientSoftwareUpdateResponse { }
    public class AcknowledgeEventNotificationReceived { }
    public class GetClientDeviceDetailsResponse { }
    public class UpdateClientDeviceRequest { }
}
