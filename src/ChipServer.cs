/*
 * Client for a remote chip database, held in one shared instance that Instantiate creates from the
 * "server_url" config entry before any other member is used. Searches by name or ID send a GET and
 * turn the JSON reply into DBChipInfo lists. Chip and dependency assemblies download to disk, and
 * the chip folder is stored in the shared static ChipMaker.current_catalog. StartLogin opens the
 * server's auth page in the system browser and waits for its redirect on a local listener. It then
 * replays that URL against the server and returns the reply. SetUserAuthority attaches a bearer
 * token to every later request.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Web.Script.Serialization;
using System.Reflection.Emit;
using System.Net.Http.Headers;
using System.Web;
using NAND_Prog.WebAPI.Models;
using NAND_Prog.Utility;
using System.Runtime.CompilerServices;

namespace NAND_Prog
{
    public class ChipServer
    {
        /// <summary>
        /// Null until Instantiate runs, so every other member depends on Instantiate having been
        /// called first.
        /// </summary>
        public static ChipServer Instance { get; private set; }

        /// <summary>
        /// One client serves all requests: relative paths below resolve against its BaseAddress,
        /// and the Authorization header set by SetUserAuthority rides on each later call.
        /// </summary>
        private HttpClient _httpClient;
        /// <summary>
        /// Catches the browser's login callback; it is created once and only started when a login
        /// begins.
        /// </summary>
        private HttpListener _httpListener;

        /// <summary>
        /// Also prefixes the static auth pages opened in the browser and used as redirect targets.
        /// </summary>
        string _baseURL;
        /// <summary>
        /// The search term or id is appended directly after the trailing slash.
        /// </summary>
        string _uri_chipSearchByName = @"/chip/searchByName/";
        string _uri_chipSearchByChipID = @"/chip/searchByChipID/";
        string _uri_addNewChip = @"/chip/add/";        
        string _uri_getchipByid = @"/chip/getById/";
        string _uri_getChipDependency = @"/chip/getDependency/";

        string _static_uri_choose_authProvider = @"/auth/index.html";
        string _static_uri_siginOk = @"/auth/sigin_ok.html";
        string _static_uri_siginError = @"/auth/sigin_error.html";

        // Singleton
        public static ChipServer Instantiate(Dictionary<string,string> config)
        {
            // Only the first call reads config; later calls return the existing instance and
            // ignore their argument. A missing "server_url" key throws KeyNotFoundException, and
            // an invalid URL throws UriFormatException.
            if (Instance == null)
            {
                Instance = new ChipServer();
                Instance._httpClient = new HttpClient();
                Instance._baseURL = config["server_url"];
                Instance._httpClient.BaseAddress = new Uri(Instance._baseURL);

                Instance._httpListener = new HttpListener();
            }
            return ChipServer.Instance;
        }

        /// <summary>
        /// Any non-success status throws HttpRequestException before the body is read, so a failed
        /// search never returns a partial list.
        /// </summary>
        public async Task<List<DBChipInfo>> SearchByID(string chipID)
        {
            try
            {
                var response = await _httpClient.GetAsync(_uri_chipSearchByChipID + chipID);

                response.EnsureSuccessStatusCode();
               
                string responseText = response.Content.ReadAsStringAsync().Result;

                JavaScriptSerializer jss = new JavaScriptSerializer();
                return jss.Deserialize<List<DBChipInfo>>(responseText);
            }
            catch (Exception e)
            {
                throw e;
            }


        }

        public async Task<List<DBChipInfo>> SearchByName(string chip_name)
        {
            try
            {
                var response = await _httpClient.GetAsync(_uri_chipSearchByName + chip_name);

                response.EnsureSuccessStatusCode();

                string responseText = response.Content.ReadAsStringAsync().Result;

                JavaScriptSerializer jss = new JavaScriptSerializer();
                return jss.Deserialize<List<DBChipInfo>>(responseText);
            }
            catch (Exception e)
            {
                throw e;
            }


        }

        /// <summary>
        /// Writes to ChipPart\&lt;dependency&gt;.dll under the current working directory and
        /// overwrites an existing file; FileStream does not create the ChipPart folder.
        /// </summary>
        public async Task DownloadChipDependencyFile(string dependency)
        {
            try
            {
                HttpResponseMessage response = await _httpClient.GetAsync(_uri_getChipDependency + dependency);
                response.EnsureSuccessStatusCode();
                
                using (FileStream fs = new FileStream(Path.Combine(Directory.GetCurrentDirectory(), "ChipPart", dependency + ".dll"), FileMode.Create))
                {
                    await response.Content.CopyToAsync(fs);
                    fs.Flush();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// The reply must carry a Content-Disposition file name, which becomes the folder name
        /// under the temp path's "EvnoLio" directory.
        /// </summary>
        internal async Task DownloadChipFile(string chipId)
        {
            try
            {                 
                HttpResponseMessage response = await _httpClient.GetAsync(_uri_getchipByid + chipId);
                response.EnsureSuccessStatusCode();

                string temp_folder_path = Path.GetTempPath();

                try
                {
                    // CreateDirectory also succeeds when the folder already exists, and the shared
                    // catalog path is set before the file is written.
                    ChipMaker.current_catalog = Directory.CreateDirectory(Path.Combine(temp_folder_path, "EvnoLio", response.Content.Headers.ContentDisposition.FileName)).FullName;
                    if (!Directory.Exists(ChipMaker.current_catalog))
                    {
                        throw new Exception("not create chip directory");
                    }
                }
                catch
                {
                    throw;
                }

                // CreateNew throws IOException if chip.dll is already in that folder, so a second
                // download that uses the same file name fails here.
                using (FileStream fs = new FileStream(Path.Combine(ChipMaker.current_catalog, "chip.dll"), FileMode.CreateNew))
                {
                    await response.Content.CopyToAsync(fs);
                    fs.Flush();
                }
            }
            catch(Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Downloads the dependencies one at a time, blocking on each. A failure only records that
        /// name. For ["A","B"] where B fails, A.dll is written and ["B"] is returned, and an empty
        /// input returns an empty list.
        /// </summary>
        public List<string> LoadDependency(List<string> no_resolve_dependency)
        {
            try
            {
                List<string> non_resolved_assembly = new List<string>();
                foreach (string dependency in no_resolve_dependency)
                {
                    try
                    {
                        Task.Run(async () => await ChipServer.Instance.DownloadChipDependencyFile(dependency)).Wait();
                    }
                    catch
                    {
                        non_resolved_assembly.Add(dependency);
                    }
                }
                return non_resolved_assembly;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        internal void SetUserAuthority(string accessToken)
        {           
            // Replaces any earlier token for all later searches, downloads and uploads.
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
        }

        private void StartListenAuth()
        {
            // Returns early when a login is already listening, so the prefix is added only while
            // the listener is stopped.
            if(_httpListener.IsListening)
            {
                return;
            }

            _httpListener.Prefixes.Add(@"http://localhost:5555/");
            _httpListener.Start();
        }

        internal void LoginCancelationHandler()
        {
            // Stopping makes a pending GetContextAsync in StartLogin fail, which goes to its outer
            // catch with no browser context.
            _httpListener.Stop();
        }

        internal async Task<string> StartLogin()
        {
            // Paired with the Status(false) call in finally, so the status resets on success and
            // on failure.
            LogHelper.Status(true);
            HttpListenerContext browser_context = null;
            try
            {
                try
                {
                    StartListenAuth();
                    System.Diagnostics.Process.Start(_baseURL + _static_uri_choose_authProvider);

                    // Waits for the first request to localhost:5555. Its raw path and query are
                    // forwarded unchanged to the server base address, carrying whatever the auth
                    // provider put in the redirect.
                    browser_context = await _httpListener.GetContextAsync();

                    string pURI = browser_context.Request.RawUrl;
                    HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, pURI);
                    HttpResponseMessage response = await _httpClient.SendAsync(request);
                    response.EnsureSuccessStatusCode();
                    // The browser is sent to the success page before the reply body is read.
                    MessageToSystemBrowser(browser_context.Response, LoginResult.Ok);

                    return await response.Content.ReadAsStringAsync();
                }
                catch(Win32Exception werr)
                {
                    throw werr;
                }
                catch(HttpRequestException http_ex)
                {
                    throw http_ex;
                }
                catch(Exception e)
                {
                    throw e;
                }
            }
            catch(Exception OuterException)
            {
                // A non-null context means the callback arrived, so the browser can be sent to the
                // error page. Earlier failures, such as a launch error or Stop, have no browser
                // request to answer.
                if (browser_context != null)
                {
                    MessageToSystemBrowser(browser_context.Response, LoginResult.Error);
                }

                string full_error_massage = string.Empty;
                // Flattens the inner exception chain into one message, and only that text survives
                // in the new exception.
                ExeptionMiner.GetInnerExceptions(OuterException, ref full_error_massage);
                throw new Exception(full_error_massage);
            }
            finally
            {
                LogHelper.Status(false);
            }           
            
        }

        void MessageToSystemBrowser(HttpListenerResponse browser_response, LoginResult log_result)
        {
            if (log_result == LoginResult.Ok)
            {
                browser_response.Redirect(_baseURL + _static_uri_siginOk);
            }
            else
            {
                browser_response.Redirect(_baseURL + _static_uri_siginError);
            }            
            // An empty body with willBlock true sends the redirect at once and closes the
            // connection.
            browser_response.Close(new byte[0], true);
        }

        public async Task<string> AddNewChipToDB(string new_chip_name, string JSON_chip_descr, string template_chip_name)
        {
            HttpResponseMessage resp = null;
            try
            {
                var uriBuilder = new UriBuilder(_httpClient.BaseAddress);
                uriBuilder.Path = _uri_addNewChip + new_chip_name;

                // The query string is rebuilt and URL-encoded; with the ONFI template it ends in
                // ?template_chip=ONFY_compliant_chip.
                var paramList = HttpUtility.ParseQueryString(uriBuilder.Query);
                
                paramList.Add("template_chip", template_chip_name);
                uriBuilder.Query = paramList.ToString();

                var request = new HttpRequestMessage(HttpMethod.Post, uriBuilder.Uri);
                var content = new MultipartFormDataContent();

                StringContent chip_description = new StringContent(JSON_chip_descr, System.Text.Encoding.UTF8, "application/json");
                chip_description.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");

                // Names the single multipart field the server reads the JSON description from.
                chip_description.Headers.Add("Content-Disposition", "form-data; name=\"chip_description\"");
              
                content.Add(chip_description, "chip_description");
                               
                request.Content = content;
                resp = await _httpClient.SendAsync(request);
                resp.EnsureSuccessStatusCode();
                return resp.Content.ReadAsStringAsync().Result;
            }
            catch (Exception)
            {
                // A status of 429 maps to the daily-limit message. A null response means no reply
                // arrived, so the original exception is rethrown, and any other failed status
                // becomes a generic server error.
                if(resp != null && (int)resp.StatusCode == 429)
                {
                    throw new Exception("It is allowed to create no more than 3 chip in one day.\r\n" +
                                        "You have reached your limit for today.\r\n" +
                                        "Try it tomorrow.\r\n");
                }
                if (resp == null)
                    throw;

                throw new Exception("Something went wrong on the server.\r\n");
            }

        }

        public async Task<string> AddONFI_compliantChipToDB(string newChip_Name, string JSON_chip_descr)
        {
            // Uses the fixed template name ONFY_compliant_chip for all ONFI-compliant chips.
            return await AddNewChipToDB(newChip_Name, JSON_chip_descr, "ONFY_compliant_chip");
        }
    }
}
