/*
 * Holds the HTTP calls used for cloud services and for reading JSON from the central.
 * SendPostRequest posts JSON, optionally with a Bearer token, and returns the body on success. On
 * failure it throws, taking the message from the server's "erro" field when one is present.
 * GetJson and GetRequest are blocking GETs that log failures and return null or an empty string
 * instead of throwing. GetCloudToken and GetMonitoringName each read a single field through
 * GetJson.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using System.Net;
using System.Net.Http;

namespace ConfigCentral.Controller
{
    static class Cloud
    {
        // Endereços nas configurações do programa (app.config).
        public static string GOOGLE_API_URL => Properties.Settings.Default.GoogleApiUrl;
        public static string LORREVIO_API_URL => Properties.Settings.Default.LorrevioApiUrl;
        

        public static async Task<string> SendPostRequest(string Url, string content)
        {
            // An empty authorization string means no Authorization header is sent.
            return await SendPostRequest(Url, content, String.Empty);
        }

        /// <summary>
        /// A new HttpClient is created and disposed for each call.
        /// </summary>
        public static async Task<string> SendPostRequest(string Url, string content, string authorization)
        {
            var stringContent = new StringContent(content, System.Text.Encoding.UTF8, "application/json");
            using (var client = new HttpClient())
            {
                if ( authorization != String.Empty)
                {
                    client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", authorization);
                }

                HttpResponseMessage response;
                try
                {
                    response = await client.PostAsync(Url, stringContent);
                }
                catch (Exception e)
                {
                    Utils.Utils.Log(e.Message);
                    // The transport error is logged and replaced by a fixed message, so callers
                    // get no inner exception.
                    throw new Exception("Falha ao enviar requisição para o servidor");
                }

                // The body is read before the status check because it serves both as the result
                // and as the error source.
                string responseString = await response.Content.ReadAsStringAsync();
                if (response.IsSuccessStatusCode)
                {
                    return responseString;
                }                
                // Errors resolve in this order: an unparsable body wraps the parse exception, an
                // "erro" key supplies the message, and otherwise the raw body becomes the message.
                Newtonsoft.Json.Linq.JObject errorJson;
                try
                {
                    errorJson = Newtonsoft.Json.Linq.JObject.Parse(responseString);
                }
                catch (Exception ex)
                {
                    throw new Exception("Falha na resposta da requisição para o servidor", ex);
                }
                if (errorJson.ContainsKey("erro"))
                {
                    throw new Exception(errorJson["erro"].ToString());
                }
                throw new Exception(responseString);
                
            }           
        }
        
        /// <summary>
        /// JsonConvert.ToString quotes and escapes each value, so quotes or backslashes in email or
        /// password keep the JSON valid.
        /// </summary>
        public static string GetFirebaseRequestContent(string email, string password)
        {
            return "{\"email\":" + Newtonsoft.Json.JsonConvert.ToString(email) + ",\"password\":" + Newtonsoft.Json.JsonConvert.ToString(password) + ",\"returnSecureToken\":true}";
        }
        public static string GetCloudAPIRequestContent(string token)
        {
            // Places token inside the quotes of the pin value exactly as given.
            return "{\"pin\":\"" + token + "\"}";
        }
        /// <summary>
        /// Sends the password in the query string as p. Returns an empty string when the GET fails,
        /// when the body is not a JSON object, or when it has no token key.
        /// </summary>
        public static string GetCloudToken(string ipaddress, string password)
        {
            var uri = "http://" + ipaddress + "/token.json?p=" + password;
            Newtonsoft.Json.Linq.JObject deviceJSON = GetJson(uri);
            if (deviceJSON != null)
            {
                if (deviceJSON.ContainsKey("token")) return deviceJSON["token"].ToString();
            }
            return string.Empty;
        }

        public static string GetMonitoringName(string ipaddress)
        {
            var uri = "http://" + ipaddress + "/monitoring.json";
            Newtonsoft.Json.Linq.JObject monitoringJSON = GetJson(uri);
            if (monitoringJSON!= null && monitoringJSON   .ContainsKey("name"))
            {
                return monitoringJSON["name"].ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns null after logging on any failure. The response is closed whether or not parsing
        /// succeeded.
        /// </summary>
        public static Newtonsoft.Json.Linq.JObject GetJson(string uri)
        {
            Newtonsoft.Json.Linq.JObject json = null;
            WebRequest httpRequest = WebRequest.Create(uri);
            WebResponse httpResponse = null;
            try
            {
                httpResponse = httpRequest.GetResponse();
                string responseString = ((HttpWebResponse)httpResponse).StatusDescription;
                using (System.IO.Stream stream = httpResponse.GetResponseStream())
                {
                    var webResponseReader = new System.IO.StreamReader(stream);
                    string responseText = webResponseReader.ReadToEnd();
                    json = Newtonsoft.Json.Linq.JObject.Parse(responseText);
                }
            }
            catch (Exception ex)
            {
                Utils.Utils.Log(ex.Message);
                json = null;
            }
            if (httpResponse != null) httpResponse.Close();
            return json;
        }

        /// <summary>
        /// Works like GetJson but returns the raw body. Failures are logged and yield an empty
        /// string, so callers cannot tell a failure from an empty body.
        /// </summary>
        public static string GetRequest(string uri)
        {
            WebRequest httpRequest = WebRequest.Create(uri);
            WebResponse httpResponse = null;
            string responseText = string.Empty;
            try
            {
                httpResponse = httpRequest.GetResponse();
                string responseString = ((HttpWebResponse)httpResponse).StatusDescription;
                using (System.IO.Stream stream = httpResponse.GetResponseStream())
                {
                    var webResponseReader = new System.IO.StreamReader(stream);
                    responseText = webResponseReader.ReadToEnd();                   
                }
            }
            catch (Exception ex)
            {
                Utils.Utils.Log(ex.Message);               
            }
            if (httpResponse != null) httpResponse.Close();
            return responseText;
        }

    }
}
