/*
 * Turns a display request into a call to a web page served at the configured display address,
 * GlobalStatic.api, for either an Android display or a 3.5 inch USB/WiFi display. Each method
 * picks a page from the `from` argument and fills that page's query-string placeholders with
 * URL-encoded argument values. It sends the request through RestSharp with a 10 second timeout and
 * writes the request URL and the combined response text through GlobalStatic.AddRecord. It returns
 * "1" when the response is successful, "error" on an unsuccessful response or any exception, and
 * "failed" when no display address is set.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows.Forms;
using Microsoft.Win32.TaskScheduler;
using Newtonsoft.Json;
using RestSharp;
using RJCP.IO.Ports;

namespace QrDisplayTray
{
    public partial class DisplayQr
    {
        #region Android_API 
        /// <summary>
        /// Builds and sends one request for the page named by `from`, comparing names without
        /// regard to case or surrounding spaces. Three names get their own request:
        /// MQTTPaymentTotal_Clear posts the bill, and MQTTPaymentTotal and MQTTPaymentLine send
        /// their own query strings. The other names only choose a page and share the common query
        /// string and request at the end. Arguments such as discount, tax, taxrate, billid,
        /// subtotal, totaldiscount and totaltax are accepted but not read here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Android_API(string type, bool showMsg, string from, string qrs, string amount, string orderid, string bankrrn, string welcome = "", string shop = "", string company = "", string submitbillData = "", string vpa = "", string totalamount = "", string grandtotal = "", string savingdiscount = "", string taxamount = "", string itemname = "", string itemcode = "", string qty = "", string price = "", string total = "", string discount = "", string tax = "", string baseunit = "", string taxrate = "", string billid = "", string subtotal = "", string totaldiscount = "", string totaltax = "", string img = "")
        {
            try
            {
                // A local copy is taken, so appending the slash and the page path never changes
                // GlobalStatic.api itself; a null address throws on EndsWith and ends in the outer
                // catch with "error".
                string api = GlobalStatic.api;
                if (!api.EndsWith("/"))
                {
                    api += "/";
                }

                // The slash added above is trimmed back off here, so an empty or whitespace-only
                // address such as " " becomes " /", then "/", then "" and takes the "failed"
                // branch.
                if (api.Trim().TrimEnd('/').ToLower() != "")
                {
                    if (api.ToLower().Contains("https"))
                    {
                        // ServicePointManager.SecurityProtocol is process-wide, so this setting
                        // also affects every later request in the process. The Contains test
                        // matches "https" anywhere in the address, not only in the scheme.
                        System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Ssl3 | System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
                    }

                    // Holds the relative page path plus query string that is appended to the base
                    // address.
                    string data = "";

                    // This branch posts submitbillData to MachineShow.php as the raw request body
                    // instead of encoding values into a query string. The log line labels the
                    // request GET and records only the base address.
                    if (from.Trim().ToLower() == "MQTTPaymentTotal_Clear".Trim().ToLower())
                    {
                        GlobalStatic.AddRecord(type + " GET : " + api);
                        RestClient rstClient1 = new RestClient(api + "MachineShow.php");
                        rstClient1.Timeout = 10000;
                        RestRequest rstreq1 = new RestRequest(Method.POST);
                        rstreq1.AddHeader("cache-control", "no-cache");
                        // With ParameterType.RequestBody, the first argument is passed to
                        // RestSharp as the body's content type and the second argument is the
                        // body.
                        rstreq1.AddParameter("no-cache", submitbillData, ParameterType.RequestBody);
                        IRestResponse response1 = rstClient1.Execute(rstreq1);
                        string responseContent1 = "";
                        // Each part of the response is read in its own try block, so one failed
                        // read doesn't stop the others from being logged. The logged text has the
                        // form content:error message:exception, with empty parts left blank.
                        try { responseContent1 = response1.Content; } catch { }
                        try { responseContent1 = responseContent1 + ":" + response1.ErrorMessage; } catch { }
                        try { responseContent1 = responseContent1 + ":" + response1.ErrorException; } catch { }
                        GlobalStatic.AddRecord(type + " RESPONSE : " + responseContent1);
                        // IsSuccessful reports a completed response with a 2xx status, so a
                        // timeout after 10000 ms, a refused connection or a 404 all return
                        // "error".
                        return response1.IsSuccessful ? "1" : "error";
                    }
                    else if (from.Trim().ToLower() == "MQTTPaymentTotal".Trim().ToLower())
                    {
                        // The page receives the order totals and an image. Each placeholder is
                        // replaced case-insensitively with the trimmed, URL-encoded argument.
                        data = "MQTTPaymentTotal.html?totalamount=%TOTALAMOUNT%&savingdiscount=%SAVINGDISCOUNT%&taxamount=%TAXAMOUNT%&grandtotal=%GRANDTOTAL%&base64img=%BASE64IMG%";
                        // The image is URL-encoded like any other value, so the characters + / =
                        // in a base64 string reach the page as %2b %2f %3d.
                        data = Regex.Replace(data, Regex.Escape("%BASE64IMG%"), HttpUtility.UrlEncode(img.Trim()), RegexOptions.IgnoreCase);
                        data = Regex.Replace(data, Regex.Escape("%TOTALAMOUNT%"), HttpUtility.UrlEncode(totalamount.Trim()), RegexOptions.IgnoreCase);
                        data = Regex.Replace(data, Regex.Escape("%SAVINGDISCOUNT%"), HttpUtility.UrlEncode(savingdiscount.Trim()), RegexOptions.IgnoreCase);
                        data = Regex.Replace(data, Regex.Escape("%TAXAMOUNT%"), HttpUtility.UrlEncode(taxamount.Trim()), RegexOptions.IgnoreCase);
                        data = Regex.Replace(data, Regex.Escape("%GRANDTOTAL%"), HttpUtility.UrlEncode(grandtotal.Trim()), RegexOptions.IgnoreCase);
                        api += data;
                        GlobalStatic.AddRecord(type + " GET : " + api);
                        RestClient rstClient2 = new RestClient(api);
                        rstClient2.Timeout = 10000;
                        RestRequest req2 = new RestRequest(Method.GET);
                        IRestResponse response2 = rstClient2.Execute(req2);
                        string responseContent2 = "";
                        try { responseContent2 = response2.Content; } catch { }
                        try { responseContent2 = responseContent2 + ":" + response2.ErrorMessage; } catch { }
                        try { responseContent2 = responseContent2 + ":" + response2.ErrorException; } catch { }
                        GlobalStatic.AddRecord(type + " RESPONSE : " + responseContent2);
                        return response2.IsSuccessful ? "1" : "error";
                    }
                    else if (from.Trim().ToLower() == "MQTTPaymentLine".Trim().ToLower())
                    {
                        // The page receives one bill line, with its item, price, unit, quantity,
                        // line total and the running grand total.
                        data = "MQTTPaymentLine.html?itemcode=%ITEMCODE%&itemname=%ITEMNAME%&price=%PRICE%&baseunit=%BASEUNIT%&qty=%QTY%&total=%TOTAL%&grandtotal=%GRANDTOTAL%&base64img=%BASE64IMG%";
                        data = Regex.Replace(data, Regex.Escape("%BASE64IMG%"), HttpUtility.UrlEncode(img.Trim()), RegexOptions.IgnoreCase);
                        data = Regex.Replace(data, Regex.Escape("%ITEMCODE%"), HttpUtility.UrlEncode(itemcode.Trim()), RegexOptions.IgnoreCase);
                        data = Regex.Replace(data, Regex.Escape("%ITEMNAME%"), HttpUtility.UrlEncode(itemname.Trim()), RegexOptions.IgnoreCase);
                        data = Regex.Replace(data, Regex.Escape("%PRICE%"), HttpUtility.UrlEncode(price.Trim()), RegexOptions.IgnoreCase);
                        data = Regex.Replace(data, Regex.Escape("%BASEUNIT%"), HttpUtility.UrlEncode(baseunit.Trim()), RegexOptions.IgnoreCase);
                        data = Regex.Replace(data, Regex.Escape("%QTY%"), HttpUtility.UrlEncode(qty.Trim()), RegexOptions.IgnoreCase);
                        // %TOTAL% can't match inside %GRANDTOTAL% because the pattern needs a
                        // percent sign right before TOTAL, so the two replacements stay
                        // independent in either order.
                        data = Regex.Replace(data, Regex.Escape("%TOTAL%"), HttpUtility.UrlEncode(total.Trim()), RegexOptions.IgnoreCase);
                        data = Regex.Replace(data, Regex.Escape("%GRANDTOTAL%"), HttpUtility.UrlEncode(grandtotal.Trim()), RegexOptions.IgnoreCase);
                        api += data;
                        GlobalStatic.AddRecord(type + " GET : " + api);
                        RestClient rstClient3 = new RestClient(api);
                        rstClient3.Timeout = 10000;
                        RestRequest req3 = new RestRequest(Method.GET);
                        IRestResponse response3 = rstClient3.Execute(req3);
                        string responseContent3 = "";
                        try { responseContent3 = response3.Content; } catch { }
                        try { responseContent3 = responseContent3 + ":" + response3.ErrorMessage; } catch { }
                        try { responseContent3 = responseContent3 + ":" + response3.ErrorException; } catch { }
                        GlobalStatic.AddRecord(type + " RESPONSE : " + responseContent3);
                        return response3.IsSuccessful ? "1" : "error";
                    }
                    else if (from.Trim().ToLower() == "PAYMENTSUCCESS_LP".Trim().ToLower())
                    {
                        // The same page is requested for both success and failure; the shared
                        // query string below carries the details.
                        data = "MQTTSuccessOrFaile.html";
                    }
                    else if (from.Trim().ToLower() == "1".Trim().ToLower())
                    {
                        // A `from` of "1" selects the pending-payment page.
                        data = "MQTTPending.html";
                    }
                    else if (from.Trim().ToLower() == "Welcome".Trim().ToLower())
                    {
                        data = "Welcome.html";
                    }
                    else if (from.Trim().ToLower() == "QuickResponseCode".Trim().ToLower())
                    {
                        data = "QuickResponseCode.html";
                    }
                    else if (from.Trim().ToLower() == "aio_base_home")
                    {
                        data = "MQTTDefault.html";
                    }
                    // The page takes the call's values from its query string.
                    data += "?qr=%QR%&amount=%AMOUNT%&billnumber=%BILLNUMBER%&refrence_no=%REFRENCE_NO%&upi_id=%UPI_ID%&welcome_lable=%WELCOME_LABLE%&company_name=%COMPANY_NAME%&store_name=%STORE_NAME%&datetime=%DATETIME%";
                    // Neither %BASE64IMG% nor %PAYMENT_NO% appears in the shared query string, so
                    // both replacements leave it unchanged.
                    data = Regex.Replace(data, Regex.Escape("%BASE64IMG%"), "", RegexOptions.IgnoreCase);
                    // A null welcome makes Trim throw. The catch then removes the placeholder, so
                    // the page gets an empty welcome_lable and the call still goes ahead.
                    try { data = Regex.Replace(data, Regex.Escape("%WELCOME_LABLE%"), HttpUtility.UrlEncode(welcome.Trim()), RegexOptions.IgnoreCase); } catch { data = Regex.Replace(data, Regex.Escape("%WELCOME_LABLE%"), "", RegexOptions.IgnoreCase); }
                    // The bill number comes from orderid. A null orderid, bankrrn, qrs, vpa or
                    // amount throws here without a local catch, so the whole call returns "error".
                    data = Regex.Replace(data, Regex.Escape("%BILLNUMBER%"), HttpUtility.UrlEncode(orderid.Trim()), RegexOptions.IgnoreCase);
                    // The current local time is inserted without URL encoding, as day/month/year
                    // followed by 24-hour hours:minutes:seconds. The slashes, colons and space go
                    // into the URL unchanged.
                    data = Regex.Replace(data, Regex.Escape("%DATETIME%"), DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"), RegexOptions.IgnoreCase);
                    // refrence_no is filled from bankrrn.
                    data = Regex.Replace(data, Regex.Escape("%REFRENCE_NO%"), HttpUtility.UrlEncode(bankrrn.Trim()), RegexOptions.IgnoreCase);
                    data = Regex.Replace(data, Regex.Escape("%PAYMENT_NO%"), "", RegexOptions.IgnoreCase);
                    // Values are URL-encoded before they are inserted, so a value that contains
                    // text like %AMOUNT% becomes %25AMOUNT%25 and is not picked up by a later
                    // replacement.
                    data = Regex.Replace(data, Regex.Escape("%QR%"), HttpUtility.UrlEncode(qrs.Trim()), RegexOptions.IgnoreCase);
                    data = Regex.Replace(data, Regex.Escape("%UPI_ID%"), HttpUtility.UrlEncode(vpa.Trim()), RegexOptions.IgnoreCase);
                    data = Regex.Replace(data, Regex.Escape("%AMOUNT%"), HttpUtility.UrlEncode(amount.Trim()), RegexOptions.IgnoreCase);
                    // A null company throws NullReferenceException, which the general catch
                    // handles by blanking company_name. The same holds for shop on the next line.
                    try { data = Regex.Replace(data, Regex.Escape("%COMPANY_NAME%"), HttpUtility.UrlEncode(company.Trim()), RegexOptions.IgnoreCase); } catch (ObjectDisposedException e) { } catch { data = Regex.Replace(data, Regex.Escape("%COMPANY_NAME%"), "", RegexOptions.IgnoreCase); }
                    try { data = Regex.Replace(data, Regex.Escape("%STORE_NAME%"), HttpUtility.UrlEncode(shop.Trim()), RegexOptions.IgnoreCase); } catch (ObjectDisposedException e) { } catch { data = Regex.Replace(data, Regex.Escape("%STORE_NAME%"), "", RegexOptions.IgnoreCase); }

                    // Every shared-query page ends here, with a single GET request to the base
                    // address plus data.
                    api += data;
                    GlobalStatic.AddRecord(type + " GET : " + api);
                    RestClient rstClient4 = new RestClient(api);
                    rstClient4.Timeout = 10000;
                    RestRequest req4 = new RestRequest(Method.GET);
                    IRestResponse response4 = rstClient4.Execute(req4);
                    string responseContent4 = "";
                    try { responseContent4 = response4.Content; } catch { }
                    try { responseContent4 = responseContent4 + ":" + response4.ErrorMessage; } catch { }
                    try { responseContent4 = responseContent4 + ":" + response4.ErrorException; } catch { }
                    GlobalStatic.AddRecord(type + " RESPONSE : " + responseContent4);
                    return response4.IsSuccessful ? "1" : "error";
                }
                else
                {
                    // The message box appears only for interactive calls. Callers that pass
                    // showMsg false get "failed" without any prompt.
                    if (showMsg)
                    {
                        MessageBox.Show("Please enter display url");
                    }
                    return "failed";
                }
            }
            catch (Exception ex)
            {
                // Any exception, including null arguments, a null address or a RestSharp failure,
                // ends here. A caller can't tell these causes apart from an unsuccessful HTTP
                // response, because both return "error".
                if (showMsg)
                {
                    MessageBox.Show(ex.Message);
                }
                return "error";
            }
        }
        #endregion

        #region _3_5_Inch_USB_Display_WIFI 
        /// <summary>
        /// Does the same job as Android_API against .php pages. It handles MQTTPaymentTotal as its
        /// own request and has no MQTTPaymentTotal_Clear or MQTTPaymentLine branch, so those names
        /// fall through to the shared query string with no page name. Its shared query string has
        /// no upi_id, so vpa isn't used.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string _3_5_Inch_USB_Display_WIFI(string type, bool showMsg, string from, string qrs, string amount, string orderid, string bankrrn, string welcome = "", string shop = "", string company = "", string submitbillData = "", string vpa = "", string totalamount = "", string grandtotal = "", string savingdiscount = "", string taxamount = "", string itemname = "", string itemcode = "", string qty = "", string price = "", string total = "", string discount = "", string tax = "", string baseunit = "", string taxrate = "", string billid = "", string subtotal = "", string totaldiscount = "", string totaltax = "", string img = "")
        {
            try
            {
                // Uses the same GlobalStatic.api as Android_API. The address check and the
                // "failed" result work the same way here.
                string api = GlobalStatic.api;
                if (!api.EndsWith("/"))
                {
                    api += "/";
                }

                if (api.Trim().TrimEnd('/').ToLower() != "")
                {
                    if (api.ToLower().Contains("https"))
                    {
                        // This has the same process-wide effect as in Android_API, and it is
                        // triggered by "https" appearing anywhere in the address.
                        System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Ssl3 | System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
                    }

                    string data = "";

                    // Only this name gets a separate request in this method. Its query string is
                    // the same as Android_API's totals page, but it requests the .php page.
                    if (from.Trim().ToLower() == "MQTTPaymentTotal".Trim().ToLower())
                    {
                        // The image and the totals are trimmed and URL-encoded the same way as in
                        // the Android totals page.
                        data = "MQTTPaymentTotal.php?totalamount=%TOTALAMOUNT%&savingdiscount=%SAVINGDISCOUNT%&taxamount=%TAXAMOUNT%&grandtotal=%GRANDTOTAL%&base64img=%BASE64IMG%";
                        data = Regex.Replace(data, Regex.Escape("%BASE64IMG%"), HttpUtility.UrlEncode(img.Trim()), RegexOptions.IgnoreCase);
                        data = Regex.Replace(data, Regex.Escape("%TOTALAMOUNT%"), HttpUtility.UrlEncode(totalamount.Trim()), RegexOptions.IgnoreCase);
                        data = Regex.Replace(data, Regex.Escape("%SAVINGDISCOUNT%"), HttpUtility.UrlEncode(savingdiscount.Trim()), RegexOptions.IgnoreCase);
                        data = Regex.Replace(data, Regex.Escape("%TAXAMOUNT%"), HttpUtility.UrlEncode(taxamount.Trim()), RegexOptions.IgnoreCase);
                        data = Regex.Replace(data, Regex.Escape("%GRANDTOTAL%"), HttpUtility.UrlEncode(grandtotal.Trim()), RegexOptions.IgnoreCase);
                        api += data;
                        GlobalStatic.AddRecord(type + " GET : " + api);
                        RestClient rstClient2 = new RestClient(api);
                        rstClient2.Timeout = 10000;
                        RestRequest req2 = new RestRequest(Method.GET);
                        IRestResponse response2 = rstClient2.Execute(req2);
                        string responseContent2 = "";
                        try { responseContent2 = response2.Content; } catch { }
                        try { responseContent2 = responseContent2 + ":" + response2.ErrorMessage; } catch { }
                        try { responseContent2 = responseContent2 + ":" + response2.ErrorException; } catch { }
                        GlobalStatic.AddRecord(type + " RESPONSE : " + responseContent2);
                        // A successful status returns "1". Anything else, including a timeout
                        // after 10000 ms, returns "error".
                        return response2.IsSuccessful ? "1" : "error";
                    }
                    else if (from.Trim().ToLower() == "PAYMENTSUCCESS_LP".Trim().ToLower())
                    {
                        // This page, and the pending, welcome and QR pages below, are .php pages
                        // here.
                        data = "MQTTSuccessOrFaile.php";
                    }
                    else if (from.Trim().ToLower() == "1".Trim().ToLower())
                    {
                        data = "MQTTPending.php";
                    }
                    else if (from.Trim().ToLower() == "Welcome".Trim().ToLower())
                    {
                        data = "Welcome.php";
                    }
                    else if (from.Trim().ToLower() == "QuickResponseCode".Trim().ToLower())
                    {
                        data = "QuickResponseCode.php";
                    }
                    else if (from.Trim().ToLower() == "aio_base_home")
                    {
                        // Unlike its sibling pages, the default page is still requested as .html.
                        data = "MQTTDefault.html";
                    }
                    // The page takes the call's values from its query string.
                    data += "?qr=%QR%&amount=%AMOUNT%&billnumber=%BILLNUMBER%&refrence_no=%REFRENCE_NO%&welcome_lable=%WELCOME_LABLE%&company_name=%COMPANY_NAME%&store_name=%STORE_NAME%&datetime=%DATETIME%";
                    data = Regex.Replace(data, Regex.Escape("%BASE64IMG%"), "", RegexOptions.IgnoreCase);
                    // A null welcome is caught and blanked, the same as in Android_API.
                    try { data = Regex.Replace(data, Regex.Escape("%WELCOME_LABLE%"), HttpUtility.UrlEncode(welcome.Trim()), RegexOptions.IgnoreCase); } catch { data = Regex.Replace(data, Regex.Escape("%WELCOME_LABLE%"), "", RegexOptions.IgnoreCase); }
                    data = Regex.Replace(data, Regex.Escape("%BILLNUMBER%"), HttpUtility.UrlEncode(orderid.Trim()), RegexOptions.IgnoreCase);
                    // As above, the timestamp is inserted without URL encoding.
                    data = Regex.Replace(data, Regex.Escape("%DATETIME%"), DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"), RegexOptions.IgnoreCase);
                    data = Regex.Replace(data, Regex.Escape("%REFRENCE_NO%"), HttpUtility.UrlEncode(bankrrn.Trim()), RegexOptions.IgnoreCase);
                    data = Regex.Replace(data, Regex.Escape("%PAYMENT_NO%"), "", RegexOptions.IgnoreCase);
                    // The QR text is URL-encoded, so characters such as & and = inside it can't
                    // split the query string into extra parameters.
                    data = Regex.Replace(data, Regex.Escape("%QR%"), HttpUtility.UrlEncode(qrs.Trim()), RegexOptions.IgnoreCase);
                    data = Regex.Replace(data, Regex.Escape("%AMOUNT%"), HttpUtility.UrlEncode(amount.Trim()), RegexOptions.IgnoreCase);
                    // A null company or shop blanks its parameter instead of failing the call.
                    try { data = Regex.Replace(data, Regex.Escape("%COMPANY_NAME%"), HttpUtility.UrlEncode(company.Trim()), RegexOptions.IgnoreCase); } catch (ObjectDisposedException e) { } catch { data = Regex.Replace(data, Regex.Escape("%COMPANY_NAME%"), "", RegexOptions.IgnoreCase); }
                    try { data = Regex.Replace(data, Regex.Escape("%STORE_NAME%"), HttpUtility.UrlEncode(shop.Trim()), RegexOptions.IgnoreCase); } catch (ObjectDisposedException e) { } catch { data = Regex.Replace(data, Regex.Escape("%STORE_NAME%"), "", RegexOptions.IgnoreCase); }

                    // The result is the base address plus the page path (or nothing for an
                    // unmatched `from`) plus the filled query string.
                    api += data;
                    GlobalStatic.AddRecord(type + " GET : " + api);
                    RestClient rstClient4 = new RestClient(api);
                    rstClient4.Timeout = 10000;
                    RestRequest req4 = new RestRequest(Method.GET);
                    IRestResponse response4 = rstClient4.Execute(req4);
                    string responseContent4 = "";
                    try { responseContent4 = response4.Content; } catch { }
                    try { responseContent4 = responseContent4 + ":" + response4.ErrorMessage; } catch { }
                    try { responseContent4 = responseContent4 + ":" + response4.ErrorException; } catch { }
                    GlobalStatic.AddRecord(type + " RESPONSE : " + responseContent4);
                    // "1" means a completed response with a 2xx status.
                    return response4.IsSuccessful ? "1" : "error";
                }
                else
                {
                    // With no display address, nothing is sent. The prompt appears only when
                    // showMsg is true.
                    if (showMsg)
                    {
                        MessageBox.Show("Please enter display url");
                    }
                    return "failed";
                }
            }
            catch (Exception ex)
            {
                // Exceptions show their message only when showMsg is true, and always return
                // "error".
                if (showMsg)
                {
                    MessageBox.Show(ex.Message);
                }
                return "error";
            }
        }
        #endregion
    }
}
