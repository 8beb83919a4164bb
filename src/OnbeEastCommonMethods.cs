/*
 * Sends one request to a remote API and returns the response body as text. It first reads a
 * discovery document from the configured token endpoint and uses its token address to get a
 * client-credentials access token. It then builds a client that presents a certificate, attaches
 * the token as a Bearer header and picks the endpoint by the api name. Account inquiry is sent as
 * a GET and every other api as a POST of the given JSON.
 */
using IdentityModel.Client;
using MarsFramework.Cryptography;
using Newtonsoft.Json;
using System;
using System.Configuration;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using System.Web;
namespace OnbeEast
{
    public class OnbeEastCommonMethods
    {


        public static async Task<string> CallOnbeEast(string json, string api)
        {
            string endPoint = string.Empty;
            string endpointURL = ConfigurationManager.AppSettings["TokenEndPoint"];
            #region Generate Acess Token
            TokenResponse tokenResponse;
            using (var tClient = new HttpClient())
            {
                var disco = await tClient.GetDiscoveryDocumentAsync(endpointURL);


                tokenResponse = await tClient.RequestClientCredentialsTokenAsync(new ClientCredentialsTokenRequest
                {
                    Address = disco.TokenEndpoint,
                    ClientId = ConfigurationManager.AppSettings["TokenClientIDValue"],
                    ClientSecret = AESEncryptionDecryption.DecryptStringFromBytes_Aes(Convert.FromBase64String(ConfigurationManager.AppSettings["TokenClientSecretValue"])),
                    Scope = ConfigurationManager.AppSettings["TokenScopeValue"],

                });
            }
            #endregion
            #region Call API          
            #region Certifcate
            var handler = new HttpClientHandler();
            // The certificate file is read relative to the application folder with an empty
            // password, and its key is kept in the machine key store only while it is loaded.
            handler.ClientCertificates.Add(
            new X509Certificate2(AppDomain.CurrentDomain.BaseDirectory + ConfigurationManager.AppSettings["CertificatePath"], "", X509KeyStorageFlags.MachineKeySet));
            HttpClient client = new System.Net.Http.HttpClient(handler);
            #endregion
            using (client)
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", tokenResponse.AccessToken);
                // Upper-casing makes the match case-insensitive, so "addFunds" selects ADDFUNDS;
                // an unmatched name leaves endPoint as an empty string.
                switch (api.ToUpper())
                {
                    case "CREATEACCOUNT":
                        endPoint = ConfigurationManager.AppSettings["CreateAccountEndPoint"];
                        break;
                    case "ADDFUNDS":
                        endPoint = ConfigurationManager.AppSettings["AddFundsEndPoint"];
                        break;
                    case "ACCOUNTINQUIRY":
                        // The URL is the base endpoint followed by the three configured detail
                        // fragments as query parameters, giving
                        // "base?registration&balance&journal".
                        endPoint = ConfigurationManager.AppSettings["AccountInquiryEndPoint"] + "?";
                        endPoint += ConfigurationManager.AppSettings["AccountInquiryRegistrationDetail"] + "&";
                        endPoint += ConfigurationManager.AppSettings["AccountInquiryBalanceDetail"] + "&";
                        endPoint += ConfigurationManager.AppSettings["AccountInquiryJournalDetail"];
                        // Here json is not JSON but "applicationId|partnerUserId", so "A1|U7"
                        // sends headers A1 and U7; input without a '|' throws on index 1.
                        client.DefaultRequestHeaders.Add("applicationId", json.Split('|')[0]);
                        client.DefaultRequestHeaders.Add("partnerUserId", json.Split('|')[1]);
                        break;
                    default:
                        break;
                }
                //Get or Post based on api
                HttpResponseMessage response;
                if (api.ToUpper().Equals("ACCOUNTINQUIRY"))
                {
                    // The inquiry carries its data in headers and query, so no body is sent.
                    response = await client.GetAsync(endPoint);
                }
                else
                {
                    response = await client.PostAsync(endPoint, new StringContent(json, Encoding.UTF8, "application/json"));

                }
                using (response)
                {
                    // The body text is returned whatever the status code of the response.
                    return response.Content.ReadAsStringAsync().Result;
                }
            }
            #endregion
        }
    }
}
