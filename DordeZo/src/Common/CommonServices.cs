/*
 * Sends JSON requests to a backend through one HttpClient and turns each reply into a result the
 * caller can read in a single way. The constructor sets up that client to accept JSON and to wait
 * up to 200 seconds. Every endpoint method posts a UTF-8 JSON string to the caller's url through
 * getPostResult; only getGetResult sends a GET. A 2xx reply is then either deserialized with
 * Json.NET into a typed object or returned as the raw body string. Six specific HTTP failure
 * codes, plus a catch-all, become a response carrying a status and message from CommonData, so
 * callers branch on that status field rather than on the HTTP status. Only GetProductsAPI and
 * GetProductVolumeByDealerAPI catch exceptions, and both return null when they do.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using DordeZo.DAO;
using Newtonsoft.Json;
using System.Net;

namespace DordeZo.Common
{
	/// <summary>
	/// Each instance builds and keeps its own HttpClient, so the Accept header and timeout set in
	/// the constructor apply to every request made through that instance. The endpoint methods
	/// differ only in the response type they build or serialize. A change to the status mapping
	/// therefore has to be repeated in every method to keep results consistent.
	/// </summary>
	public class CommonServices
	{
		/// <summary>
		/// Assigned only in the constructor and read by getGetResult and getPostResult. Every
		/// endpoint method reaches the network through it and shares its default headers and
		/// timeout.
		/// </summary>
		private HttpClient client;

		/// <summary>
		/// Configures the shared client before any request can be sent. TimeSpan(0, 0, 200) is
		/// hours, minutes and seconds, so the timeout is 200 seconds, that is 3 minutes 20 seconds.
		/// When that time runs out, GetAsync and PostAsync throw a TaskCanceledException rather
		/// than returning a response.
		/// </summary>
		public CommonServices(){
			client = new HttpClient ();
			// The Accept list is cleared before JSON is added, so the header carries exactly one
			// media type and every request asks for application/json.
			client.DefaultRequestHeaders.Accept.Clear ();
			client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

			//Timeout
			client.Timeout = new TimeSpan (0, 0, 200); 
		}

		/// <summary>
		/// Returns the raw HttpResponseMessage with no status check and no parsing, so the caller
		/// must test IsSuccessStatusCode and read the body itself. A client timeout or a network
		/// failure surfaces as an exception from this await.
		/// </summary>
		public async System.Threading.Tasks.Task<HttpResponseMessage> getGetResult(string url){
			return await client.GetAsync (url);
		}

		/// <summary>
		/// POSTs the data as a UTF-8 JSON body. StringContent throws on a null string, so callers
		/// must pass at least an empty string.
		/// </summary>
		public async System.Threading.Tasks.Task<HttpResponseMessage> getPostResult(string url, string data){
			// The three-argument StringContent encodes the string as UTF-8 and sets the request
			// Content-Type to application/json with a utf-8 charset. The body is exactly the
			// string the caller built; nothing here validates that it is JSON.
			StringContent content = new StringContent(data, System.Text.Encoding.UTF8, "application/json" );
			// With the default completion option, PostAsync buffers the whole response body before
			// it completes. The later ReadAsStringAsync calls therefore read from memory, and the
			// 200-second timeout covers the download as well as the wait for headers.
			return await client.PostAsync (url, content);
		}


		/// <summary>
		/// Posts requestcontent and maps the reply to DAO_RES_BP_Check. The same branch pattern is
		/// used by every typed method below: success first, then 404, 500, 400, 408, 503 and 401,
		/// then a catch-all. The codes are distinct, so apart from success coming first the order
		/// does not change the outcome.
		/// </summary>
		public async System.Threading.Tasks.Task<DAO_RES_BP_Check> ProcessBPCheck(string url, string requestcontent){
			var response  = await getPostResult (url, requestcontent);
			// IsSuccessStatusCode is true for 200 through 299. A 201 or 202 reply is therefore
			// parsed exactly like a 200.
			if (response.IsSuccessStatusCode) {
				var content = await response.Content.ReadAsStringAsync ();
				// On success, status and message come from the server's JSON, not from CommonData.
				// A body that is not valid JSON for this type makes DeserializeObject throw, and
				// with no catch here the exception reaches the caller.
				return JsonConvert.DeserializeObject <DAO_RES_BP_Check>(content);
			}else if(response.StatusCode == HttpStatusCode.NotFound){
				// Each failure branch builds a fresh object that sets only status and message,
				// leaving every other member at its default. For example, a 404 gives status =
				// CommonData.codeurlNotFound and message = CommonData.urlNotFound.
				return new DAO_RES_BP_Check{status = CommonData.codeurlNotFound, message = CommonData.urlNotFound};
			}else if(response.StatusCode == HttpStatusCode.InternalServerError){
				return new DAO_RES_BP_Check{status = CommonData.codeinternalServerError, message = CommonData.internalServerError};
			}else if(response.StatusCode == HttpStatusCode.BadRequest){
				return new DAO_RES_BP_Check{status = CommonData.codebadRequest, message = CommonData.badRequest};
			}else if(response.StatusCode == HttpStatusCode.RequestTimeout){
				// This branch handles only a 408 sent by the server. When the client's own
				// 200-second timeout runs out, an exception is thrown instead and this code is
				// never reached.
				return new DAO_RES_BP_Check{status = CommonData.coderequestTimeout, message = CommonData.requestTimeout};
			}else if(response.StatusCode == HttpStatusCode.ServiceUnavailable){
				return new DAO_RES_BP_Check{status = CommonData.codeserviceUnavailable, message = CommonData.serviceUnavailable};
			}else if(response.StatusCode == HttpStatusCode.Unauthorized){
				return new DAO_RES_BP_Check{status = CommonData.codeunauthorized, message = CommonData.unauthorized};
			}else{
				// Every other non-2xx code ends here, such as 403, 405, 429 or 502. The caller
				// cannot tell those codes apart, because all of them share codeunknown and
				// unknown.
				return new DAO_RES_BP_Check{status = CommonData.codeunknown, message = CommonData.unknown};
			}
		}


		/// <summary>
		/// Posts the request and maps the reply to DAO_RES_Validate_OTP with the same status table
		/// as ProcessBPCheck.
		/// </summary>
		public async System.Threading.Tasks.Task<DAO_RES_Validate_OTP> ValidateOTP(string url, string content){
			var response  = await getPostResult (url, content);
			if (response.IsSuccessStatusCode) {
				// The content parameter is reused to hold the response body. After this line it no
				// longer holds the request JSON, and every other method that returns after reading
				// the body reuses its parameter in the same way.
				content = await response.Content.ReadAsStringAsync ();
				return JsonConvert.DeserializeObject <DAO_RES_Validate_OTP>(content);
			}else if(response.StatusCode == HttpStatusCode.NotFound){
				return new DAO_RES_Validate_OTP{status = CommonData.codeurlNotFound, message = CommonData.urlNotFound};
			}else if(response.StatusCode == HttpStatusCode.InternalServerError){
				return new DAO_RES_Validate_OTP{status = CommonData.codeinternalServerError, message = CommonData.internalServerError};
			}else if(response.StatusCode == HttpStatusCode.BadRequest){
				return new DAO_RES_Validate_OTP{status = CommonData.codebadRequest, message = CommonData.badRequest};
			}else if(response.StatusCode == HttpStatusCode.RequestTimeout){
				return new DAO_RES_Validate_OTP{status = CommonData.coderequestTimeout, message = CommonData.requestTimeout};
			}else if(response.StatusCode == HttpStatusCode.ServiceUnavailable){
				return new DAO_RES_Validate_OTP{status = CommonData.codeserviceUnavailable, message = CommonData.serviceUnavailable};
			}else if(response.StatusCode == HttpStatusCode.Unauthorized){
				return new DAO_RES_Validate_OTP{status = CommonData.codeunauthorized, message = CommonData.unauthorized};
			}else{
				return new DAO_RES_Validate_OTP{status = CommonData.codeunknown, message = CommonData.unknown};
			}
		}


		/// <summary>
		/// Posts the request and maps the reply to DAO_RES_Set_Password. A 2xx reply is
		/// deserialized, and each listed failure code gets its CommonData status and message.
		/// </summary>
		public async System.Threading.Tasks.Task<DAO_RES_Set_Password> Set_Password(string url, string content){
			var response  = await getPostResult (url, content);
			if (response.IsSuccessStatusCode) {
				content = await response.Content.ReadAsStringAsync ();
				return JsonConvert.DeserializeObject <DAO_RES_Set_Password>(content);
			}else if(response.StatusCode == HttpStatusCode.NotFound){
				return new DAO_RES_Set_Password{status = CommonData.codeurlNotFound, message = CommonData.urlNotFound};
			}else if(response.StatusCode == HttpStatusCode.InternalServerError){
				return new DAO_RES_Set_Password{status = CommonData.codeinternalServerError, message = CommonData.internalServerError};
			}else if(response.StatusCode == HttpStatusCode.BadRequest){
				return new DAO_RES_Set_Password{status = CommonData.codebadRequest, message = CommonData.badRequest};
			}else if(response.StatusCode == HttpStatusCode.RequestTimeout){
				return new DAO_RES_Set_Password{status = CommonData.coderequestTimeout, message = CommonData.requestTimeout};
			}else if(response.StatusCode == HttpStatusCode.ServiceUnavailable){
				return new DAO_RES_Set_Password{status = CommonData.codeserviceUnavailable, message = CommonData.serviceUnavailable};
			}else if(response.StatusCode == HttpStatusCode.Unauthorized){
				return new DAO_RES_Set_Password{status = CommonData.codeunauthorized, message = CommonData.unauthorized};
			}else{
				return new DAO_RES_Set_Password{status = CommonData.codeunknown, message = CommonData.unknown};
			}
		}


		/// <summary>
		/// Posts the request and maps the reply to DAO_RES_Authenticate. The server's 401 reply is
		/// turned into codeunauthorized, and the caller must check status, because the method
		/// returns normally whatever the HTTP code.
		/// </summary>
		public async System.Threading.Tasks.Task<DAO_RES_Authenticate> ValidatePassword(string url, string content){
			var response  = await getPostResult (url, content);
			if (response.IsSuccessStatusCode) {
				content = await response.Content.ReadAsStringAsync ();
				return JsonConvert.DeserializeObject <DAO_RES_Authenticate>(content);
			}else if(response.StatusCode == HttpStatusCode.NotFound){
				return new DAO_RES_Authenticate{status = CommonData.codeurlNotFound, message = CommonData.urlNotFound};
			}else if(response.StatusCode == HttpStatusCode.InternalServerError){
				return new DAO_RES_Authenticate{status = CommonData.codeinternalServerError, message = CommonData.internalServerError};
			}else if(response.StatusCode == HttpStatusCode.BadRequest){
				return new DAO_RES_Authenticate{status = CommonData.codebadRequest, message = CommonData.badRequest};
			}else if(response.StatusCode == HttpStatusCode.RequestTimeout){
				return new DAO_RES_Authenticate{status = CommonData.coderequestTimeout, message = CommonData.requestTimeout};
			}else if(response.StatusCode == HttpStatusCode.ServiceUnavailable){
				return new DAO_RES_Authenticate{status = CommonData.codeserviceUnavailable, message = CommonData.serviceUnavailable};
			}else if(response.StatusCode == HttpStatusCode.Unauthorized){
				return new DAO_RES_Authenticate{status = CommonData.codeunauthorized, message = CommonData.unauthorized};
			}else{
				return new DAO_RES_Authenticate{status = CommonData.codeunknown, message = CommonData.unknown};
			}
		}


		/// <summary>
		/// Posts the request and maps the reply to DAO_RES_ForgotPassword using the shared status
		/// table. Malformed JSON on a 2xx reply throws to the caller.
		/// </summary>
		public async System.Threading.Tasks.Task<DAO_RES_ForgotPassword> ForgotPassword(string url, string content){
			var response  = await getPostResult (url, content);
			if (response.IsSuccessStatusCode) {
				content = await response.Content.ReadAsStringAsync ();
				return JsonConvert.DeserializeObject <DAO_RES_ForgotPassword>(content);
			}else if(response.StatusCode == HttpStatusCode.NotFound){
				return new DAO_RES_ForgotPassword{status = CommonData.codeurlNotFound, message = CommonData.urlNotFound};
			}else if(response.StatusCode == HttpStatusCode.InternalServerError){
				return new DAO_RES_ForgotPassword{status = CommonData.codeinternalServerError, message = CommonData.internalServerError};
			}else if(response.StatusCode == HttpStatusCode.BadRequest){
				return new DAO_RES_ForgotPassword{status = CommonData.codebadRequest, message = CommonData.badRequest};
			}else if(response.StatusCode == HttpStatusCode.RequestTimeout){
				return new DAO_RES_ForgotPassword{status = CommonData.coderequestTimeout, message = CommonData.requestTimeout};
			}else if(response.StatusCode == HttpStatusCode.ServiceUnavailable){
				return new DAO_RES_ForgotPassword{status = CommonData.codeserviceUnavailable, message = CommonData.serviceUnavailable};
			}else if(response.StatusCode == HttpStatusCode.Unauthorized){
				return new DAO_RES_ForgotPassword{status = CommonData.codeunauthorized, message = CommonData.unauthorized};
			}else{
				return new DAO_RES_ForgotPassword{status = CommonData.codeunknown, message = CommonData.unknown};
			}
		}


		/// <summary>
		/// Unlike most methods, this one wraps the whole exchange in a try. Logging, sending,
		/// parsing and status mapping all happen inside it, so any exception becomes a null result
		/// instead of propagating.
		/// </summary>
		public async System.Threading.Tasks.Task<DAO_RES_VolumeAvailable> GetProductsAPI(string url, string content){
			try{
				// Writes the request body and url to the console before sending. The labels
				// printed are the literal strings shown, not this method's name.
				System.Console.WriteLine("content GetProductVolumeByDealerAPI:>"+content);
				System.Console.WriteLine("url GetProductVolumeByDealerAPI:>"+url);
				var response  = await getPostResult (url, content);
				// String concatenation calls HttpResponseMessage.ToString, which prints the status
				// line and headers but not the body.
				System.Console.WriteLine("response GetProductsAPI:>" + response);
				if (response.IsSuccessStatusCode) {
					content = await response.Content.ReadAsStringAsync ();
					// A 2xx body is parsed into DAO_RES_VolumeAvailable. AvailableVolume returns
					// replies of the same type as an unparsed string instead.
					return JsonConvert.DeserializeObject <DAO_RES_VolumeAvailable>(content);
				}else if(response.StatusCode == HttpStatusCode.NotFound){
					return new DAO_RES_VolumeAvailable{status = CommonData.codeurlNotFound, message = CommonData.urlNotFound};
				}else if(response.StatusCode == HttpStatusCode.InternalServerError){
					return new DAO_RES_VolumeAvailable{status = CommonData.codeinternalServerError, message = CommonData.internalServerError};
				}else if(response.StatusCode == HttpStatusCode.BadRequest){
					return new DAO_RES_VolumeAvailable{status = CommonData.codebadRequest, message = CommonData.badRequest};

				}else if(response.StatusCode == HttpStatusCode.RequestTimeout){
					return new DAO_RES_VolumeAvailable{status = CommonData.coderequestTimeout, message = CommonData.requestTimeout};
				}else if(response.StatusCode == HttpStatusCode.ServiceUnavailable){
					return new DAO_RES_VolumeAvailable{status = CommonData.codeserviceUnavailable, message = CommonData.serviceUnavailable};
				}else if(response.StatusCode == HttpStatusCode.Unauthorized){
					return new DAO_RES_VolumeAvailable{status = CommonData.codeunauthorized, message = CommonData.unauthorized};
				}else{
					return new DAO_RES_VolumeAvailable{status = CommonData.codeunknown, message = CommonData.unknown};
				}
			}
			catch (Exception e)
			{
			    // Reached on a network failure, on the client timeout's TaskCanceledException, or
			    // on a JSON exception from DeserializeObject. Callers must test the result for
			    // null before they read status, because every path through the try returns a
			    // non-null object except a deserialized literal null.
			    return null;
			}
		}

		/// <summary>
		/// Posts the request and maps the reply to Profile_Response with the shared table. Failure
		/// objects carry only status and message.
		/// </summary>
		public async System.Threading.Tasks.Task<Profile_Response> GetProfileDetails(string url, string content){
			var response  = await getPostResult (url, content);
			if (response.IsSuccessStatusCode) {
				content = await response.Content.ReadAsStringAsync ();
				return JsonConvert.DeserializeObject <Profile_Response>(content);
			}else if(response.StatusCode == HttpStatusCode.NotFound){
				return new Profile_Response{status = CommonData.codeurlNotFound, message = CommonData.urlNotFound};
			}else if(response.StatusCode == HttpStatusCode.InternalServerError){
				return new Profile_Response{status = CommonData.codeinternalServerError, message = CommonData.internalServerError};
			}else if(response.StatusCode == HttpStatusCode.BadRequest){
				return new Profile_Response{status = CommonData.codebadRequest, message = CommonData.badRequest};

			}else if(response.StatusCode == HttpStatusCode.RequestTimeout){
				return new Profile_Response{status = CommonData.coderequestTimeout, message = CommonData.requestTimeout};
			}else if(response.StatusCode == HttpStatusCode.ServiceUnavailable){
				return new Profile_Response{status = CommonData.codeserviceUnavailable, message = CommonData.serviceUnavailable};
			}else if(response.StatusCode == HttpStatusCode.Unauthorized){
				return new Profile_Response{status = CommonData.codeunauthorized, message = CommonData.unauthorized};
			}else{
				return new Profile_Response{status = CommonData.codeunknown, message = CommonData.unknown};
			}
		}

		/// <summary>
		/// Returns a string instead of an object. On success the body is passed through unparsed.
		/// On failure the method returns the Json.NET serialization of a DAO_RES_Points holding the
		/// CommonData status and message. A caller can therefore deserialize either outcome the
		/// same way, provided the server's JSON uses the same member names.
		/// </summary>
		public async System.Threading.Tasks.Task<String> Points(string url, string content){
			var response  = await getPostResult (url, content);
			if (response.IsSuccessStatusCode) {
				content = await response.Content.ReadAsStringAsync ();
				return content;
			}else if(response.StatusCode == HttpStatusCode.NotFound){
				// For example, a 404 returns the serialized form of a DAO_RES_Points whose status
				// is codeurlNotFound and whose message is urlNotFound. Any other members appear in
				// the JSON with their default values.
				return JsonConvert.SerializeObject(new DAO_RES_Points{status = CommonData.codeurlNotFound, message = CommonData.urlNotFound});
			}else if(response.StatusCode == HttpStatusCode.InternalServerError){
				return JsonConvert.SerializeObject(new DAO_RES_Points{status = CommonData.codeinternalServerError, message = CommonData.internalServerError});
			}else if(response.StatusCode == HttpStatusCode.BadRequest){
				return JsonConvert.SerializeObject(new DAO_RES_Points{status = CommonData.codebadRequest, message = CommonData.badRequest});

			}else if(response.StatusCode == HttpStatusCode.RequestTimeout){
				return JsonConvert.SerializeObject(new DAO_RES_Points{status = CommonData.coderequestTimeout, message = CommonData.requestTimeout});
			}else if(response.StatusCode == HttpStatusCode.ServiceUnavailable){
				return JsonConvert.SerializeObject(new DAO_RES_Points{status = CommonData.codeserviceUnavailable, message = CommonData.serviceUnavailable});
			}else if(response.StatusCode == HttpStatusCode.Unauthorized){
				return JsonConvert.SerializeObject(new DAO_RES_Points{status = CommonData.codeunauthorized, message = CommonData.unauthorized});
			}else{
				return JsonConvert.SerializeObject(new DAO_RES_Points{status = CommonData.codeunknown, message = CommonData.unknown});
			}
		}

		/// <summary>
		/// Posts the request and maps the reply to LoyaltyPoints_Response. A 2xx reply is
		/// deserialized, and each listed failure code builds its CommonData status and message.
		/// </summary>
		public async System.Threading.Tasks.Task<LoyaltyPoints_Response> GetLoyaltyPoints(string url, string content){
			var response  = await getPostResult (url, content);
			if (response.IsSuccessStatusCode) {
				content = await response.Content.ReadAsStringAsync ();
				return JsonConvert.DeserializeObject <LoyaltyPoints_Response>(content);
			}else if(response.StatusCode == HttpStatusCode.NotFound){
				return new LoyaltyPoints_Response{status = CommonData.codeurlNotFound, message = CommonData.urlNotFound};
			}else if(response.StatusCode == HttpStatusCode.InternalServerError){
				return new LoyaltyPoints_Response{status = CommonData.codeinternalServerError, message = CommonData.internalServerError};
			}else if(response.StatusCode == HttpStatusCode.BadRequest){
				return new LoyaltyPoints_Response{status = CommonData.codebadRequest, message = CommonData.badRequest};

			}else if(response.StatusCode == HttpStatusCode.RequestTimeout){
				return new LoyaltyPoints_Response{status = CommonData.coderequestTimeout, message = CommonData.requestTimeout};
			}else if(response.StatusCode == HttpStatusCode.ServiceUnavailable){
				return new LoyaltyPoints_Response{status = CommonData.codeserviceUnavailable, message = CommonData.serviceUnavailable};
			}else if(response.StatusCode == HttpStatusCode.Unauthorized){
				return new LoyaltyPoints_Response{status = CommonData.codeunauthorized, message = CommonData.unauthorized};
			}else{
				return new LoyaltyPoints_Response{status = CommonData.codeunknown, message = CommonData.unknown};
			}
		}

		/// <summary>
		/// Posts the request and maps the reply to DAO_RES_DealerSelection. It differs from the
		/// other typed methods only in writing the parsed result to the console before returning
		/// it.
		/// </summary>
		public async System.Threading.Tasks.Task<DAO_RES_DealerSelection> DealerSelection(string url, string content){
			var response  = await getPostResult (url, content);
			if (response.IsSuccessStatusCode) {
				content = await response.Content.ReadAsStringAsync ();
				var responseObject = JsonConvert.DeserializeObject <DAO_RES_DealerSelection>(content);
				// Console.WriteLine on an object prints its ToString() result, which does not list
				// the object's fields unless the type provides its own ToString.
				Console.WriteLine(responseObject);
				return responseObject;
			}else if(response.StatusCode == HttpStatusCode.NotFound){
				return new DAO_RES_DealerSelection{status = CommonData.codeurlNotFound, message = CommonData.urlNotFound};
			}else if(response.StatusCode == HttpStatusCode.InternalServerError){
				return new DAO_RES_DealerSelection{status = CommonData.codeinternalServerError, message = CommonData.internalServerError};
			}else if(response.StatusCode == HttpStatusCode.BadRequest){
				return new DAO_RES_DealerSelection{status = CommonData.codebadRequest, message = CommonData.badRequest};
			}else if(response.StatusCode == HttpStatusCode.RequestTimeout){
				return new DAO_RES_DealerSelection{status = CommonData.coderequestTimeout, message = CommonData.requestTimeout};
			}else if(response.StatusCode == HttpStatusCode.ServiceUnavailable){
				return new DAO_RES_DealerSelection{status = CommonData.codeserviceUnavailable, message = CommonData.serviceUnavailable};
			}else if(response.StatusCode == HttpStatusCode.Unauthorized){
				return new DAO_RES_DealerSelection{status = CommonData.codeunauthorized, message = CommonData.unauthorized};
			}else{
				return new DAO_RES_DealerSelection{status = CommonData.codeunknown, message = CommonData.unknown};
			}
		}

		/// <summary>
		/// Returns a string in the same way as Points. A 2xx body is returned as-is, and each
		/// failure is the JSON of a DAO_RES_VTTransactions carrying the matching CommonData status
		/// and message.
		/// </summary>
		public async System.Threading.Tasks.Task<String> VTTransctions(string url, string content){
			var response  = await getPostResult (url, content);
			if (response.IsSuccessStatusCode) {
				content = await response.Content.ReadAsStringAsync ();
				return content;
			}else if(response.StatusCode == HttpStatusCode.NotFound){
				return JsonConvert.SerializeObject( new DAO_RES_VTTransactions{status = CommonData.codeurlNotFound, message = CommonData.urlNotFound});
			}else if(response.StatusCode == HttpStatusCode.InternalServerError){
				return JsonConvert.SerializeObject( new DAO_RES_VTTransactions{status = CommonData.codeinternalServerError, message = CommonData.internalServerError});
			}else if(response.StatusCode == HttpStatusCode.BadRequest){
				return JsonConvert.SerializeObject( new DAO_RES_VTTransactions{status = CommonData.codebadRequest, message = CommonData.badRequest});

			}else if(response.StatusCode == HttpStatusCode.RequestTimeout){
				return JsonConvert.SerializeObject( new DAO_RES_VTTransactions{status = CommonData.coderequestTimeout, message = CommonData.requestTimeout});
			}else if(response.StatusCode == HttpStatusCode.ServiceUnavailable){
				return JsonConvert.SerializeObject( new DAO_RES_VTTransactions{status = CommonData.codeserviceUnavailable, message = CommonData.serviceUnavailable});
			}else if(response.StatusCode == HttpStatusCode.Unauthorized){
				return JsonConvert.SerializeObject( new DAO_RES_VTTransactions{status = CommonData.codeunauthorized, message = CommonData.unauthorized});
			}else{
				return JsonConvert.SerializeObject( new DAO_RES_VTTransactions{status = CommonData.codeunknown, message = CommonData.unknown});
			}
		}

		/// <summary>
		/// Posts the request and parses a 2xx reply into DAO_RES_DPUTransactions. The failure
		/// branches fill only status and message.
		/// </summary>
		public async System.Threading.Tasks.Task<DAO_RES_DPUTransactions> GetDPUTransctions(string url, string content){
			var response  = await getPostResult (url, content);
			if (response.IsSuccessStatusCode) {
				content = await response.Content.ReadAsStringAsync ();
				return JsonConvert.DeserializeObject <DAO_RES_DPUTransactions>(content);
			}else if(response.StatusCode == HttpStatusCode.NotFound){
				return new DAO_RES_DPUTransactions{status = CommonData.codeurlNotFound, message = CommonData.urlNotFound};
			}else if(response.StatusCode == HttpStatusCode.InternalServerError){
				return new DAO_RES_DPUTransactions{status = CommonData.codeinternalServerError, message = CommonData.internalServerError};
			}else if(response.StatusCode == HttpStatusCode.BadRequest){
				return new DAO_RES_DPUTransactions{status = CommonData.codebadRequest, message = CommonData.badRequest};
			}else if(response.StatusCode == HttpStatusCode.RequestTimeout){
				return new DAO_RES_DPUTransactions{status = CommonData.coderequestTimeout, message = CommonData.requestTimeout};
			}else if(response.StatusCode == HttpStatusCode.ServiceUnavailable){
				return new DAO_RES_DPUTransactions{status = CommonData.codeserviceUnavailable, message = CommonData.serviceUnavailable};
			}else if(response.StatusCode == HttpStatusCode.Unauthorized){
				return new DAO_RES_DPUTransactions{status = CommonData.codeunauthorized, message = CommonData.unauthorized};
			}else{
				return new DAO_RES_DPUTransactions{status = CommonData.codeunknown, message = CommonData.unknown};
			}
		}

		/// <summary>
		/// Returns a string. A 2xx body passes through unchanged, and each failure is serialized
		/// from a DAO_RES_DPUTransactions, so the error JSON has that type's members rather than a
		/// type of its own.
		/// </summary>
		public async System.Threading.Tasks.Task<String> AddDelPreferredDealer(string url, string content){
			var response  = await getPostResult (url, content);
			if (response.IsSuccessStatusCode) {
				content = await response.Content.ReadAsStringAsync ();
				return content;
			}else if(response.StatusCode == HttpStatusCode.NotFound){
				return JsonConvert.SerializeObject (new DAO_RES_DPUTransactions{status = CommonData.codeurlNotFound, message = CommonData.urlNotFound});
			}else if(response.StatusCode == HttpStatusCode.InternalServerError){
				return JsonConvert.SerializeObject (new DAO_RES_DPUTransactions{status = CommonData.codeinternalServerError, message = CommonData.internalServerError});
			}else if(response.StatusCode == HttpStatusCode.BadRequest){
				return JsonConvert.SerializeObject (new DAO_RES_DPUTransactions{status = CommonData.codebadRequest, message = CommonData.badRequest});
			}else if(response.StatusCode == HttpStatusCode.RequestTimeout){
				return JsonConvert.SerializeObject (new DAO_RES_DPUTransactions{status = CommonData.coderequestTimeout, message = CommonData.requestTimeout});
			}else if(response.StatusCode == HttpStatusCode.ServiceUnavailable){
				return JsonConvert.SerializeObject (new DAO_RES_DPUTransactions{status = CommonData.codeserviceUnavailable, message = CommonData.serviceUnavailable});
			}else if(response.StatusCode == HttpStatusCode.Unauthorized){
				return JsonConvert.SerializeObject (new DAO_RES_DPUTransactions{status = CommonData.codeunauthorized, message = CommonData.unauthorized});
			}else{
				return JsonConvert.SerializeObject (new DAO_RES_DPUTransactions{status = CommonData.codeunknown, message = CommonData.unknown});
			}
		}

		/// <summary>
		/// Returns the raw 2xx body as a string. Failures are serialized from
		/// DAO_RES_VolumeAvailable, the same type GetProductsAPI deserializes into, so error
		/// strings from both methods have the same shape.
		/// </summary>
		public async System.Threading.Tasks.Task<String> AvailableVolume(string url, string content){
			var response  = await getPostResult (url, content);
			if (response.IsSuccessStatusCode) {
				content = await response.Content.ReadAsStringAsync ();
				return content;
			}else if(response.StatusCode == HttpStatusCode.NotFound){
				return JsonConvert.SerializeObject (new DAO_RES_VolumeAvailable{status = CommonData.codeurlNotFound, message = CommonData.urlNotFound});
			}else if(response.StatusCode == HttpStatusCode.InternalServerError){
				return JsonConvert.SerializeObject (new DAO_RES_VolumeAvailable{status = CommonData.codeinternalServerError, message = CommonData.internalServerError});
			}else if(response.StatusCode == HttpStatusCode.BadRequest){
				return JsonConvert.SerializeObject (new DAO_RES_VolumeAvailable{status = CommonData.codebadRequest, message = CommonData.badRequest});

			}else if(response.StatusCode == HttpStatusCode.RequestTimeout){
				return JsonConvert.SerializeObject (new DAO_RES_VolumeAvailable{status = CommonData.coderequestTimeout, message = CommonData.requestTimeout});
			}else if(response.StatusCode == HttpStatusCode.ServiceUnavailable){
				return JsonConvert.SerializeObject (new DAO_RES_VolumeAvailable{status = CommonData.codeserviceUnavailable, message = CommonData.serviceUnavailable});
			}else if(response.StatusCode == HttpStatusCode.Unauthorized){
				return JsonConvert.SerializeObject (new DAO_RES_VolumeAvailable{status = CommonData.codeunauthorized, message = CommonData.unauthorized});
			}else{
				return JsonConvert.SerializeObject (new DAO_RES_VolumeAvailable{status = CommonData.codeunknown, message = CommonData.unknown});
			}
		}

		/// <summary>
		/// Posts the request and maps the reply to DAO_RES_SearchDealer. A 2xx reply is
		/// deserialized, and each listed failure becomes the CommonData pair.
		/// </summary>
		public async System.Threading.Tasks.Task<DAO_RES_SearchDealer> SearchDealer(string url, string content){
			var response  = await getPostResult (url, content);
			if (response.IsSuccessStatusCode) {
				content = await response.Content.ReadAsStringAsync ();
				return JsonConvert.DeserializeObject <DAO_RES_SearchDealer>(content);
			}else if(response.StatusCode == HttpStatusCode.NotFound){
				return new DAO_RES_SearchDealer{status = CommonData.codeurlNotFound, message = CommonData.urlNotFound};
			}else if(response.StatusCode == HttpStatusCode.InternalServerError){
				return new DAO_RES_SearchDealer{status = CommonData.codeinternalServerError, message = CommonData.internalServerError};
			}else if(response.StatusCode == HttpStatusCode.BadRequest){
				return new DAO_RES_SearchDealer{status = CommonData.codebadRequest, message = CommonData.badRequest};
			}else if(response.StatusCode == HttpStatusCode.RequestTimeout){
				return new DAO_RES_SearchDealer{status = CommonData.coderequestTimeout, message = CommonData.requestTimeout};
			}else if(response.StatusCode == HttpStatusCode.ServiceUnavailable){
				return new DAO_RES_SearchDealer{status = CommonData.codeserviceUnavailable, message = CommonData.serviceUnavailable};
			}else if(response.StatusCode == HttpStatusCode.Unauthorized){
				return new DAO_RES_SearchDealer{status = CommonData.codeunauthorized, message = CommonData.unauthorized};
			}else{
				return new DAO_RES_SearchDealer{status = CommonData.codeunknown, message = CommonData.unknown};
			}
		}

		/// <summary>
		/// Posts the request and maps the reply to DAO_RES_PreferredDealer. It returns a typed
		/// object, unlike AddDelPreferredDealer, which returns a string.
		/// </summary>
		public async System.Threading.Tasks.Task<DAO_RES_PreferredDealer> postPreferredDealer(string url, string content){
			var response  = await getPostResult (url, content);
			if (response.IsSuccessStatusCode) {
				content = await response.Content.ReadAsStringAsync ();
				return JsonConvert.DeserializeObject <DAO_RES_PreferredDealer>(content);
			}else if(response.StatusCode == HttpStatusCode.NotFound){
				return new DAO_RES_PreferredDealer{status = CommonData.codeurlNotFound, message = CommonData.urlNotFound};
			}else if(response.StatusCode == HttpStatusCode.InternalServerError){
				return new DAO_RES_PreferredDealer{status = CommonData.codeinternalServerError, message = CommonData.internalServerError};
			}else if(response.StatusCode == HttpStatusCode.BadRequest){
				return new DAO_RES_PreferredDealer{status = CommonData.codebadRequest, message = CommonData.badRequest};
			}else if(response.StatusCode == HttpStatusCode.RequestTimeout){
				return new DAO_RES_PreferredDealer{status = CommonData.coderequestTimeout, message = CommonData.requestTimeout};
			}else if(response.StatusCode == HttpStatusCode.ServiceUnavailable){
				return new DAO_RES_PreferredDealer{status = CommonData.codeserviceUnavailable, message = CommonData.serviceUnavailable};
			}else if(response.StatusCode == HttpStatusCode.Unauthorized){
				return new DAO_RES_PreferredDealer{status = CommonData.codeunauthorized, message = CommonData.unauthorized};
			}else{
				return new DAO_RES_PreferredDealer{status = CommonData.codeunknown, message = CommonData.unknown};
			}
		}

		/// <summary>
		/// Posts the request and maps the reply to DAO_ProductSummary_Response with the shared
		/// status table. Malformed success JSON throws to the caller.
		/// </summary>
		public async System.Threading.Tasks.Task<DAO_ProductSummary_Response> GetProductSummaryDetails(string url, string content){
			var response  = await getPostResult (url, content);
			if (response.IsSuccessStatusCode) {
				content = await response.Content.ReadAsStringAsync ();
				return JsonConvert.DeserializeObject <DAO_ProductSummary_Response>(content);
			}else if(response.StatusCode == HttpStatusCode.NotFound){
				return new DAO_ProductSummary_Response{status = CommonData.codeurlNotFound, message = CommonData.urlNotFound};
			}else if(response.StatusCode == HttpStatusCode.InternalServerError){
				return new DAO_ProductSummary_Response{status = CommonData.codeinternalServerError, message = CommonData.internalServerError};
			}else if(response.StatusCode == HttpStatusCode.BadRequest){
				return new DAO_ProductSummary_Response{status = CommonData.codebadRequest, message = CommonData.badRequest};
			}else if(response.StatusCode == HttpStatusCode.RequestTimeout){
				return new DAO_ProductSummary_Response{status = CommonData.coderequestTimeout, message = CommonData.requestTimeout};
			}else if(response.StatusCode == HttpStatusCode.ServiceUnavailable){
				return new DAO_ProductSummary_Response{status = CommonData.codeserviceUnavailable, message = CommonData.serviceUnavailable};
			}else if(response.StatusCode == HttpStatusCode.Unauthorized){
				return new DAO_ProductSummary_Response{status = CommonData.codeunauthorized, message = CommonData.unauthorized};
			}else{
				return new DAO_ProductSummary_Response{status = CommonData.codeunknown, message = CommonData.unknown};
			}
		}

		/// <summary>
		/// Posts the request and maps the reply to DAO_RES_RaiseDPUTransaction. A 2xx reply is
		/// deserialized, and failures carry only status and message.
		/// </summary>
		public async System.Threading.Tasks.Task<DAO_RES_RaiseDPUTransaction> RaiseDPU(string url, string content){
			var response  = await getPostResult (url, content);
			if (response.IsSuccessStatusCode) {
				content = await response.Content.ReadAsStringAsync ();
				return JsonConvert.DeserializeObject <DAO_RES_RaiseDPUTransaction>(content);
			}else if(response.StatusCode == HttpStatusCode.NotFound){
				return new DAO_RES_RaiseDPUTransaction{status = CommonData.codeurlNotFound, message = CommonData.urlNotFound};
			}else if(response.StatusCode == HttpStatusCode.InternalServerError){
				return new DAO_RES_RaiseDPUTransaction{status = CommonData.codeinternalServerError, message = CommonData.internalServerError};
			}else if(response.StatusCode == HttpStatusCode.BadRequest){
				return new DAO_RES_RaiseDPUTransaction{status = CommonData.codebadRequest, message = CommonData.badRequest};
			}else if(response.StatusCode == HttpStatusCode.RequestTimeout){
				return new DAO_RES_RaiseDPUTransaction{status = CommonData.coderequestTimeout, message = CommonData.requestTimeout};
			}else if(response.StatusCode == HttpStatusCode.ServiceUnavailable){
				return new DAO_RES_RaiseDPUTransaction{status = CommonData.codeserviceUnavailable, message = CommonData.serviceUnavailable};
			}else if(response.StatusCode == HttpStatusCode.Unauthorized){
				return new DAO_RES_RaiseDPUTransaction{status = CommonData.codeunauthorized, message = CommonData.unauthorized};
			}else{
				return new DAO_RES_RaiseDPUTransaction{status = CommonData.codeunknown, message = CommonData.unknown};
			}
		}

		/// <summary>
		/// Returns a string. A 2xx body is passed back unparsed, and each failure is the serialized
		/// DAO_RES_ChangePassword with its CommonData status and message.
		/// </summary>
		public async System.Threading.Tasks.Task<string> ChangePassword(string url, string content){
			var response  = await getPostResult (url, content);
			if (response.IsSuccessStatusCode) {
				content = await response.Content.ReadAsStringAsync ();
				return content;
			}else if(response.StatusCode == HttpStatusCode.NotFound){
				return JsonConvert.SerializeObject (new DAO_RES_ChangePassword{status = CommonData.codeurlNotFound, message = CommonData.urlNotFound});
			}else if(response.StatusCode == HttpStatusCode.InternalServerError){
				return JsonConvert.SerializeObject (new DAO_RES_ChangePassword{status = CommonData.codeinternalServerError, message = CommonData.internalServerError});
			}else if(response.StatusCode == HttpStatusCode.BadRequest){
				return JsonConvert.SerializeObject (new DAO_RES_ChangePassword{status = CommonData.codebadRequest, message = CommonData.badRequest});
			}else if(response.StatusCode == HttpStatusCode.RequestTimeout){
				return JsonConvert.SerializeObject (new DAO_RES_ChangePassword{status = CommonData.coderequestTimeout, message = CommonData.requestTimeout});
			}else if(response.StatusCode == HttpStatusCode.ServiceUnavailable){
				return JsonConvert.SerializeObject (new DAO_RES_ChangePassword{status = CommonData.codeserviceUnavailable, message = CommonData.serviceUnavailable});
			}else if(response.StatusCode == HttpStatusCode.Unauthorized){
				return JsonConvert.SerializeObject (new DAO_RES_ChangePassword{status = CommonData.codeunauthorized, message = CommonData.unauthorized});
			}else{
				return JsonConvert.SerializeObject (new DAO_RES_ChangePassword{status = CommonData.codeunknown, message = CommonData.unknown});
			}
		}

		/// <summary>
		/// Posts the request and maps the reply to DAO_RES_TokenBarcodeSummary. The usual table
		/// turns 404, 500, 400, 408, 503 and 401 into their own codes and everything else into
		/// codeunknown.
		/// </summary>
		public async System.Threading.Tasks.Task<DAO_RES_TokenBarcodeSummary> TokenDashBoard(string url, string content){
			var response  = await getPostResult (url, content);
			if (response.IsSuccessStatusCode) {
				content = await response.Content.ReadAsStringAsync ();
				return JsonConvert.DeserializeObject <DAO_RES_TokenBarcodeSummary>(content);
			}else if(response.StatusCode == HttpStatusCode.NotFound){
				return new DAO_RES_TokenBarcodeSummary{status = CommonData.codeurlNotFound, message = CommonData.urlNotFound};
			}else if(response.StatusCode == HttpStatusCode.InternalServerError){
				return new DAO_RES_TokenBarcodeSummary{status = CommonData.codeinternalServerError, message = CommonData.internalServerError};
			}else if(response.StatusCode == HttpStatusCode.BadRequest){
				return new DAO_RES_TokenBarcodeSummary{status = CommonData.codebadRequest, message = CommonData.badRequest};
			}else if(response.StatusCode == HttpStatusCode.RequestTimeout){
				return new DAO_RES_TokenBarcodeSummary{status = CommonData.coderequestTimeout, message = CommonData.requestTimeout};
			}else if(response.StatusCode == HttpStatusCode.ServiceUnavailable){
				return new DAO_RES_TokenBarcodeSummary{status = CommonData.codeserviceUnavailable, message = CommonData.serviceUnavailable};
			}else if(response.StatusCode == HttpStatusCode.Unauthorized){
				return new DAO_RES_TokenBarcodeSummary{status = CommonData.codeunauthorized, message = CommonData.unauthorized};
			}else{
				return new DAO_RES_TokenBarcodeSummary{status = CommonData.codeunknown, message = CommonData.unknown};
			}
		}

		/// <summary>
		/// Posts the request and maps the reply to DAO_RES_SuccessfullTransactionHistory. A 2xx
		/// reply is deserialized, and failures set only status and message.
		/// </summary>
		public async System.Threading.Tasks.Task<DAO_RES_SuccessfullTransactionHistory> scanHistorySuccessfull(string url, string content){
			var response  = await getPostResult (url, content);
			if (response.IsSuccessStatusCode) {
				content = await response.Content.ReadAsStringAsync ();
				return JsonConvert.DeserializeObject <DAO_RES_SuccessfullTransactionHistory>(content);
			}else if(response.StatusCode == HttpStatusCode.NotFound){
				return new DAO_RES_SuccessfullTransactionHistory{status = CommonData.codeurlNotFound, message = CommonData.urlNotFound};
			}else if(response.StatusCode == HttpStatusCode.InternalServerError){
				return new DAO_RES_SuccessfullTransactionHistory{status = CommonData.codeinternalServerError, message = CommonData.internalServerError};
			}else if(response.StatusCode == HttpStatusCode.BadRequest){
				return new DAO_RES_SuccessfullTransactionHistory{status = CommonData.codebadRequest, message = CommonData.badRequest};
			}else if(response.StatusCode == HttpStatusCode.RequestTimeout){
				return new DAO_RES_SuccessfullTransactionHistory{status = CommonData.coderequestTimeout, message = CommonData.requestTimeout};
			}else if(response.StatusCode == HttpStatusCode.ServiceUnavailable){
				return new DAO_RES_SuccessfullTransactionHistory{status = CommonData.codeserviceUnavailable, message = CommonData.serviceUnavailable};
			}else if(response.StatusCode == HttpStatusCode.Unauthorized){
				return new DAO_RES_SuccessfullTransactionHistory{status = CommonData.codeunauthorized, message = CommonData.unauthorized};
			}else{
				return new DAO_RES_SuccessfullTransactionHistory{status = CommonData.codeunknown, message = CommonData.unknown};
			}
		}

		/// <summary>
		/// Posts the request and maps the reply to DAO_RES_BarCodeScan. Exceptions from sending or
		/// parsing are not caught and reach the caller.
		/// </summary>
		public async System.Threading.Tasks.Task<DAO_RES_BarCodeScan> scanBarCodeAPI(string url, string content){
			var response  = await getPostResult (url, content);
			if (response.IsSuccessStatusCode) {
				content = await response.Content.ReadAsStringAsync ();
				return JsonConvert.DeserializeObject <DAO_RES_BarCodeScan>(content);
			}else if(response.StatusCode == HttpStatusCode.NotFound){
				return new DAO_RES_BarCodeScan{status = CommonData.codeurlNotFound, message = CommonData.urlNotFound};
			}else if(response.StatusCode == HttpStatusCode.InternalServerError){
				return new DAO_RES_BarCodeScan{status = CommonData.codeinternalServerError, message = CommonData.internalServerError};
			}else if(response.StatusCode == HttpStatusCode.BadRequest){
				return new DAO_RES_BarCodeScan{status = CommonData.codebadRequest, message = CommonData.badRequest};
			}else if(response.StatusCode == HttpStatusCode.RequestTimeout){
				return new DAO_RES_BarCodeScan{status = CommonData.coderequestTimeout, message = CommonData.requestTimeout};
			}else if(response.StatusCode == HttpStatusCode.ServiceUnavailable){
				return new DAO_RES_BarCodeScan{status = CommonData.codeserviceUnavailable, message = CommonData.serviceUnavailable};
			}else if(response.StatusCode == HttpStatusCode.Unauthorized){
				return new DAO_RES_BarCodeScan{status = CommonData.codeunauthorized, message = CommonData.unauthorized};
			}else{
				return new DAO_RES_BarCodeScan{status = CommonData.codeunknown, message = CommonData.unknown};
			}
		}

		/// <summary>
		/// Built the same way as GetProductsAPI: it logs the request body, url and response line to
		/// the console, and it catches every exception. It returns DAO_RES_ProductVolumeByDealer on
		/// any HTTP outcome.
		/// </summary>
		public async System.Threading.Tasks.Task<DAO_RES_ProductVolumeByDealer> GetProductVolumeByDealerAPI(string url, string content){
			try{
				System.Console.WriteLine("content GetProductVolumeByDealerAPI:>"+content);
				System.Console.WriteLine("url GetProductVolumeByDealerAPI:>"+url);
				var response  = await getPostResult (url, content);
				// Prints the status line and headers of the reply through
				// HttpResponseMessage.ToString, not the body.
				System.Console.WriteLine("response GetProductVolumeByDealerAPI:>" + response);
				if (response.IsSuccessStatusCode) {
					content = await response.Content.ReadAsStringAsync ();
					return JsonConvert.DeserializeObject <DAO_RES_ProductVolumeByDealer>(content);
				}else if(response.StatusCode == HttpStatusCode.NotFound){
					return new DAO_RES_ProductVolumeByDealer{status = CommonData.codeurlNotFound, message = CommonData.urlNotFound};
				}else if(response.StatusCode == HttpStatusCode.InternalServerError){
					return new DAO_RES_ProductVolumeByDealer{status = CommonData.codeinternalServerError, message = CommonData.internalServerError};
				}else if(response.StatusCode == HttpStatusCode.BadRequest){
					return new DAO_RES_ProductVolumeByDealer{status = CommonData.codebadRequest, message = CommonData.badRequest};
				}else if(response.StatusCode == HttpStatusCode.RequestTimeout){
					return new DAO_RES_ProductVolumeByDealer{status = CommonData.coderequestTimeout, message = CommonData.requestTimeout};
				}else if(response.StatusCode == HttpStatusCode.ServiceUnavailable){
					return new DAO_RES_ProductVolumeByDealer{status = CommonData.codeserviceUnavailable, message = CommonData.serviceUnavailable};
				}else if(response.StatusCode == HttpStatusCode.Unauthorized){
					return new DAO_RES_ProductVolumeByDealer{status = CommonData.codeunauthorized, message = CommonData.unauthorized};
				}else{
					return new DAO_RES_ProductVolumeByDealer{status = CommonData.codeunknown, message = CommonData.unknown};
				}
			}
			catch (Exception e)
			{
			    // Any exception thrown inside the try, whether a timeout, a connection failure or
			    // a JSON parse error, is turned into a null result. Callers must check for null
			    // before they read status.
			    return null;
			}
		}
	}
}
