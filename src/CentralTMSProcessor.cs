/*
 * Keeps one secure WebSocket link from this tray application to a central server and acts on the
 * commands the server pushes. Start builds the socket and wires three handlers. Once the socket
 * opens, the client sends a connection_open message with its key, merchant name and POS name. The
 * server's reply, if IsResponse is set, starts a background thread that reports socket state,
 * sends tms_ping every pingInterval seconds and reopens the link when pongs stop. The message
 * handler dispatches on the Action field: it shows payment results through DisplayQr, downloads
 * advertisement images, audio clips and display assets with retries, and refreshes the main form.
 * All state lives in static fields shared by the socket callbacks, the monitor thread and callers
 * of Start and Stop, and activity is written to a bounded newest-first log through InsertLog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Newtonsoft.Json;
using QrDisplayTray.Model;
using SuperSocket.ClientEngine;
using WebSocket4Net;
using System.Data;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Web.UI;
using System.Windows.Forms;
using System.Net.NetworkInformation;

using Microsoft.Win32;
using System.Drawing;

namespace QrDisplayTray {
    public class CentralTMSProcessor {

		/// <summary>
		/// In-memory log with the newest text first; InsertLog is the only writer here and keeps it
		/// near 8000 characters.
		/// </summary>
		public static string tmsLog = "";
		/// <summary>
		/// Guards tmsLog, because socket callbacks, the monitor thread and callers of Start and
		/// Stop can all log at the same time.
		/// </summary>
		private static readonly object logLock = new object();
		/// <summary>
		/// Set true when the socket raises Opened, and cleared by a rejected handshake, a missed
		/// pong, Stop or Start.
		/// </summary>
		public static bool isOpen = false;
		/// <summary>
		/// True after the server answers connection_open with IsResponse set, or while the monitor
		/// sees the socket Open; cleared whenever a handler or the monitor sees any other state.
		/// </summary>
		public static bool isConnected = false;
		/// <summary>
		/// Text form of the socket's WebSocketState, such as Open or Closed, or CLOSED after Stop
		/// or Start reset it.
		/// </summary>
		public static string connectedStatus = "CLOSED";
		/// <summary>
		/// Loop condition of TmsOffline_CheckState; setting it false lets the monitor loop end
		/// after its current pass.
		/// </summary>
		public static bool tmsOffline = false;
		/// <summary>
		/// Seconds between pings; the link is reopened when no pong has come for more than twice
		/// this value, 40 seconds by default.
		/// </summary>
		public static int pingInterval = 20;

		/// <summary>
		/// Set together with tmsOffline, so repeated connection_open replies start only one monitor
		/// thread until Start or Stop clears both flags.
		/// </summary>
		public static Boolean tmsOffline_Connect = false;

		/// <summary>
		/// The monitor thread; it is aborted before a new one is created in both Start and the
		/// connection_open branch.
		/// </summary>
		public static System.Threading.Thread tms_CheckState = null;
		/// <summary>
		/// Replaced on each Start; the handlers and the monitor read this field rather than their
		/// sender argument.
		/// </summary>
		public static WebSocket tmsSocket;

		/// <summary>
		/// Time the last ping was sent; reset by Start and after a forced reconnect, so the next
		/// ping goes out a full pingInterval later.
		/// </summary>
		public static DateTime pingTime = DateTime.Now;
		/// <summary>
		/// Time the last tms_pong arrived; compared with the clock each time a ping is sent.
		/// </summary>
		public static DateTime pongTime = DateTime.Now;

		/// <summary>
		/// Sent in every connection_open and tms_ping message; set only by Start(url, merchantname,
		/// key, posname).
		/// </summary>
		public static string key = "";
		public static string posname = "";
		public static string merchantname = "";


		public static string GetFileNameFromUrl(string url) {
			Uri uri = new Uri(url);
			return Path.GetFileName(uri.LocalPath);
		}


		/// <summary>
		/// Closes the socket and aborts the monitor thread, swallowing any error (such as a null
		/// socket when Start never ran). It then resets every connection flag, so a later Start
		/// begins from a clean state.
		/// </summary>
		public static void Stop() {
			try {
				tmsSocket.Close();
			} catch (ThreadAbortException) {
			} catch (Exception) {
			}

			try {
				if (tms_CheckState != null) {
					tms_CheckState.Abort();
				}
			} catch (ThreadAbortException) {
			} catch (Exception) {
			}

			isOpen = false;
			connectedStatus = "CLOSED";
			isConnected = false;
			// Clearing both flags lets the next connection_open reply start a fresh monitor
			// thread.
			tmsOffline = false;
			tmsOffline_Connect = false;
			tms_CheckState = null;
		}

		/// <summary>
		/// Starts only when server, merchant name, API key and POS name are all non-blank;
		/// otherwise it returns without opening anything or logging.
		/// </summary>
		public static void Start() {
			if (!String.IsNullOrWhiteSpace(GlobalStatic.tmsServer) && !String.IsNullOrWhiteSpace(GlobalStatic.tmsMerchantName) && !String.IsNullOrWhiteSpace(GlobalStatic.tmsApiKey) && !String.IsNullOrWhiteSpace(GlobalStatic.tmsPosName)) {
				Start(GlobalStatic.tmsServer, GlobalStatic.tmsMerchantName, GlobalStatic.tmsApiKey, GlobalStatic.tmsPosName);
			}
		}

		/// <summary>
		/// Tears down any earlier link, stores the new credentials and opens a fresh socket.
		/// Failures are only logged, so the caller gets no sign of them. Open begins the
		/// connection, and its outcome arrives later through the Opened or Error handler.
		/// </summary>
		public static void Start(string url, string merchantname, string key, string posname) {
			try {
				try {
					if (tms_CheckState != null) {
						tms_CheckState.Abort();
					}
				} catch (ThreadAbortException) {
				} catch (Exception) {
				}

				// Only an Open socket is closed; one still connecting or already closing is left
				// alone and simply replaced below.
				if (tmsSocket != null && tmsSocket.State == WebSocketState.Open) {
					tmsSocket.Close();
				}
				isOpen = false;
				connectedStatus = "CLOSED";
				isConnected = false;
				tmsOffline = false;
				tmsOffline_Connect = false;
				tms_CheckState = null;

				// The class name is needed because the parameters share these field names.
				CentralTMSProcessor.key = key;
				CentralTMSProcessor.posname = posname;
				CentralTMSProcessor.merchantname = merchantname;
				// Resetting both timestamps keeps the monitor from reading a stale pong age left
				// over from the previous link.
				pingTime = DateTime.Now;
				pongTime = DateTime.Now;


				// Handlers are detached from the old socket, so it can no longer change this
				// class's state. On the first call tmsSocket is null, and the exception is
				// swallowed.
				try {
					tmsSocket.Opened -= Tms_Offline_WebSoc_Opened;
				} catch {
				}

				try {
					tmsSocket.MessageReceived -= Tms_Offline_WebSoc_MessageReceived;
				} catch {
				}

				try {
					tmsSocket.Error -= Tms_Offline_WebSoc_Error;
				} catch {
				}

				tmsSocket = new WebSocket("wss://" + url.Trim(), "");
				tmsSocket.Opened += Tms_Offline_WebSoc_Opened;
				tmsSocket.MessageReceived += Tms_Offline_WebSoc_MessageReceived;
				tmsSocket.Error += Tms_Offline_WebSoc_Error;

				tmsSocket.Open();
			} catch (Exception ex) {
				InsertLog(DateTime.Now + " - Start - Exception: " + ex.Message + Environment.NewLine);
				InsertLog(Environment.NewLine);
			}
		}

		/// <summary>
		/// Announces this client with a connection_open message carrying the key, merchant name and
		/// POS name. The link counts as connected only when the server's reply comes back through
		/// the message handler.
		/// </summary>
		public static void Tms_Offline_WebSoc_Opened(object sender, EventArgs e) {
			try {
				isOpen = true;
				IncomingSocketMsgModel incomingMsg = new IncomingSocketMsgModel();
				incomingMsg.Action = "connection_open";
				incomingMsg.Key = key;
				incomingMsg.MerchantName = merchantname;
				incomingMsg.Msg = "";
				incomingMsg.PosName = posname;

				tmsSocket.Send(JsonConvert.SerializeObject(incomingMsg));

			} catch (Exception ex) {
				InsertLog(DateTime.Now + " - Tms_Offline_WebSoc_Opened - Exception: " + ex.Message + Environment.NewLine);
				InsertLog(Environment.NewLine);
			}
		}

		/// <summary>
		/// Logs the raw message, parses it as OutSocketMsgModel and branches on Action after
		/// trimming and lower-casing it. Invalid JSON or a null Action lands in the outer catch and
		/// is only logged. Downloads and the sleeps between retries below all run inside this
		/// handler call.
		/// </summary>
		public static void Tms_Offline_WebSoc_MessageReceived(object sender, MessageReceivedEventArgs e) {
			try {
				InsertLog(DateTime.Now + " - Tms_Offline_WebSoc_MessageReceived - IncomingMessage: " + e.Message + Environment.NewLine);
				InsertLog(Environment.NewLine);

				OutSocketMsgModel outgoingMsg = JsonConvert.DeserializeObject<OutSocketMsgModel>(e.Message);

				// A connection_open reply with IsResponse true accepts the link; false closes it.
				if (outgoingMsg.Action.ToString().Trim().ToLower() == "connection_open") {
					if (outgoingMsg.IsResponse) {
						isConnected = true;
						connectedStatus = tmsSocket.State.ToString();

						// Both flags false means no monitor runs for this link yet. Setting them
						// first makes any later connection_open reply skip this block.
						if (!tmsOffline && !tmsOffline_Connect) {
							tmsOffline_Connect = true;
							tmsOffline = true;

							try {
								if (tms_CheckState != null) {
									tms_CheckState.Abort();
								}
							} catch (ThreadAbortException) {
							} catch (Exception) {
							}

							try {
								tms_CheckState = null;
								tms_CheckState = new System.Threading.Thread(TmsOffline_CheckState);
								tms_CheckState.Start();
							} catch (Exception Ex) {
								InsertLog(DateTime.Now + " -  - Exception: " + Ex.Message + Environment.NewLine);
								InsertLog(Environment.NewLine);
							}
							// Written even when creating or starting the thread failed above.
							InsertLog("tms_CheckState Thread Started..." + Environment.NewLine);

						}
					} else {
						// On a rejected handshake the socket is closed and marked disconnected,
						// and no reconnect is started from here.
						isOpen = false;
						try {
							tmsSocket.Close();
						} catch {
						}

						connectedStatus = tmsSocket.State.ToString();
						isConnected = false;
					}
				} else if (outgoingMsg.Action.ToString().Trim().ToLower() == "amazon_callback_message") {
					DateTime t1 = DateTime.Now;
					StringBuilder callBackReceived = new StringBuilder();
					callBackReceived.Append(Environment.NewLine);
					callBackReceived.Append(Environment.NewLine);
					callBackReceived.AppendLine("CentralTMS Start Time  - " + DateTime.Now.ToString());
					callBackReceived.AppendLine("CentralTMS IncomingMsg - _START_ - ");
					callBackReceived.AppendLine(e.Message);

					// Msg is a second JSON document nested as text inside the outer message, so it
					// is deserialized again into its own model.
					AmazonCallbackMessageModel amazonCallbackMsg = JsonConvert.DeserializeObject<AmazonCallbackMessageModel>(outgoingMsg.Msg);
					
					// The payment log entry is keyed by the lower-cased, trimmed seller order id.
					// A null order id throws here, and the outer catch drops the whole message.
					Writer.AmazonLog(callBackReceived.ToString(), true, "CentralTMS IncomingMsg - _END_", amazonCallbackMsg.sellerOrderId.ToLower().Trim(), t1, DateTime.Now, amazonCallbackMsg.status?.status);


					string amt = "";
					string orderId = "";
					string dateTimeStr = "";
					string utrNo = "";
					string status = "";
					try {
						// transactionDate is Unix time in milliseconds; 0 maps to 1970-01-01 00:00
						// UTC, which India Standard Time shows as 05:30. If the zone lookup or the
						// conversion throws, the raw millisecond number is kept as text.
						DateTime transactionDate = DateTimeOffset.FromUnixTimeMilliseconds(amazonCallbackMsg.transactionDate).UtcDateTime;
						TimeZoneInfo indianZone = TimeZoneInfo.FindSystemTimeZoneById("India Standard Time");

						if (indianZone == null) {
							dateTimeStr = transactionDate.ToString();
						}

						dateTimeStr = TimeZoneInfo.ConvertTimeFromUtc(transactionDate, indianZone).ToString();
					} catch {
						dateTimeStr = amazonCallbackMsg.transactionDate.ToString();
					}
					try {
						// Each field is read in its own try, so a missing nested object gives an
						// empty string instead of ending the callback.
						status = amazonCallbackMsg.status.status.ToString();
					} catch {
						status = "";
					}
					try {
						// F2 keeps two decimals, so 150.5 becomes 150.50.
						amt = amazonCallbackMsg.orderTotalAmount.ToString("F2");
					} catch {
						amt = "";
					}
					try {
						orderId = amazonCallbackMsg.sellerOrderId.ToString();
					} catch {
						orderId = "";
					}
					try {
						utrNo = amazonCallbackMsg.transactionUtr.ToString();
					} catch {
						utrNo = "";
					}

					if (status == null) {
						status = "";
					}
					// Status words are matched without regard to case. Captured, success,
					// succeeded and completed show the success screen, six failure words show the
					// failed screen, and anything else, including an empty status, shows pending.
					if (status.ToString().ToLower().Trim() == "captured" || status.ToString().ToLower().Trim() == "success" || status.ToString().ToLower().Trim() == "succeeded" || status.ToString().ToLower().Trim() == "completed") {
						try {
							// currentAdMode is blanked before the display call and set to the
							// result name only if the call returns normally; an exception leaves
							// it blank.
							GlobalStatic.currentAdMode = "";
							DisplayQr.ExecuteCommand(false, "success", "success", amt, "", orderId, utrNo, "", "", null, false,false, false, "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
							GlobalStatic.currentAdMode = "success";
						} catch {
						}
					} else if (status.ToString().ToLower().Trim() == "failed" || status.ToString().ToLower().Trim() == "failure" || status.ToString().ToLower().Trim() == "fail" || status.ToString().ToLower().Trim() == "incomplete" || status.ToString().ToLower().Trim() == "declined" || status.ToString().ToLower().Trim() == "rejected") {
						try {
							GlobalStatic.currentAdMode = "";
							DisplayQr.ExecuteCommand(false, "failed", "failed", amt, "", orderId, utrNo, "", "", null, false, false, false, "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
							GlobalStatic.currentAdMode = "failed";
						} catch {
						}
					} else {
						try {
							GlobalStatic.currentAdMode = "";
							DisplayQr.ExecuteCommand(false, "pending", "pending", amt,"", orderId, utrNo, "", "", null, false, false, false, "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
							GlobalStatic.currentAdMode = "pending";
						} catch {
						}
					}
				} else if (outgoingMsg.Action.ToString().Trim().ToLower() == "cashfree_softpos_callback_message") {
					// Same flow as the previous callback for a different payload shape: values
					// come from data.payment and data.order, the amount uses default number
					// formatting rather than F2, and the bank reference takes the place of the
					// UTR.
					DateTime t1 = DateTime.Now;

					CashFreeSoftPosCallbackModel cashfreeSoftPOSCallbackMsg = JsonConvert.DeserializeObject<CashFreeSoftPosCallbackModel>(outgoingMsg.Msg);

					string amt = "";
					string orderId = "";
					string dateTimeStr = "";
					string bankReferringNo = "";
					string status = "";
					try {
						// Convert.ToDateTime parses the text with the current culture; a missing
						// or unparsable time leaves an empty string.
						dateTimeStr = Convert.ToDateTime(cashfreeSoftPOSCallbackMsg.data.payment.payment_time).ToString();
					} catch {
						dateTimeStr = "".ToString();
					}
					try {
						status = cashfreeSoftPOSCallbackMsg.data.payment.payment_status.ToString();
					} catch {
						status = "";
					}
					try {
						amt = cashfreeSoftPOSCallbackMsg.data.order.order_amount.ToString();
					} catch {
						amt = "";
					}
					try {
						orderId = cashfreeSoftPOSCallbackMsg.data.order.order_id.ToString();
					} catch {
						orderId = "";
					}
					try {
						bankReferringNo = cashfreeSoftPOSCallbackMsg.data.payment.bank_reference.ToString();
					} catch {
						bankReferringNo = "";
					}

					if (status == null) {
						status = "";
					}
					if (status.ToString().ToLower().Trim() == "captured" || status.ToString().ToLower().Trim() == "success" || status.ToString().ToLower().Trim() == "succeeded" || status.ToString().ToLower().Trim() == "completed") {
						try {
							GlobalStatic.currentAdMode = "";
							DisplayQr.ExecuteCommand(false, "success", "success", amt, "", orderId, bankReferringNo, "", "", null, false,false, false, "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
							GlobalStatic.currentAdMode = "success";
						} catch {
						}
					} else if (status.ToString().ToLower().Trim() == "failed" || status.ToString().ToLower().Trim() == "failure" || status.ToString().ToLower().Trim() == "fail" || status.ToString().ToLower().Trim() == "incomplete" || status.ToString().ToLower().Trim() == "declined" || status.ToString().ToLower().Trim() == "rejected") {
						try {
							GlobalStatic.currentAdMode = "";
							DisplayQr.ExecuteCommand(false, "failed", "failed", amt, "", orderId, bankReferringNo, "", "", null, false, false, false, "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
							GlobalStatic.currentAdMode = "failed";
						} catch {
						}
					} else {
						try {
							GlobalStatic.currentAdMode = "";
							DisplayQr.ExecuteCommand(false, "pending", "pending", amt, "", orderId, bankReferringNo, "", "", null, false, false, false, "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
							GlobalStatic.currentAdMode = "pending";
						} catch {
						}
					}
				} else if (outgoingMsg.Action.ToString().Trim().ToLower() == "tms_pong") {
					// Only the arrival time is recorded; the monitor compares it with the clock
					// when it next sends a ping.
					pongTime = DateTime.Now;
					InsertLog("TMS - Pong Received - " + DateTime.Now + Environment.NewLine);
				} else if (outgoingMsg.Action.ToString().Trim().ToLower() == "advertisement") {
					// Images are downloaded in Position order, and the list of local files
					// replaces the previous advertisement set.
					if (outgoingMsg.Images != null) {
						if (outgoingMsg.Images.Count >= 1) {
							// Sorting by Position fixes display order; the list written below
							// keeps this order, minus any image whose download failed.
							List<SendImageModel> images = outgoingMsg.Images.OrderBy(image => image.Position).ToList();
							List<string> localImagesArray = new List<string>();
							for (int i = 0; i < images.Count; i++) {
								string imageDownloadUrl = images[i].Path;
								string localAdFilename = GetFileNameFromUrl(imageDownloadUrl);
								string localAdDir = Application.StartupPath + "\\advertisement";
								try {
									// A newly created folder is granted full control for the world
									// SID, inherited by its files and subfolders. An error while
									// setting the ACL is ignored as long as the folder exists.
									if (!Directory.Exists(localAdDir)) {
										Directory.CreateDirectory(localAdDir);
										try {
											DirectoryInfo dInfo = new DirectoryInfo(localAdDir);
											DirectorySecurity dSecurity = dInfo.GetAccessControl();
											dSecurity.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), FileSystemRights.FullControl,
																		InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit, PropagationFlags.NoPropagateInherit, AccessControlType.Allow));
											dInfo.SetAccessControl(dSecurity);
										} catch {
										}
									}
								} catch {
								}

								// If the folder still is not there, this image is skipped and the
								// loop moves to the next one.
								if (!Directory.Exists(localAdDir)) {
									InsertLog(DateTime.Now + ": CreateDirectory failed." + Environment.NewLine);
									InsertLog(Environment.NewLine);
									continue;
								}

								// Up to four attempts, two seconds apart: attempts 1 to 3 sleep
								// after failing and attempt 4 gives up, so an unreachable URL
								// costs about six seconds plus request time.
								int retryCount = 0;
								while (true) {
									retryCount += 1;
									// Allows TLS 1.0, 1.1 and 1.2 for the HTTPS request; the
									// setting is process-wide and is assigned again before every
									// request.
									ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
									HttpWebRequest httpWebRequest = (HttpWebRequest) WebRequest.Create(imageDownloadUrl);
									httpWebRequest.Method = "GET";
									try {
										string downloadedFilepath = localAdDir + "\\" + localAdFilename;
										using (HttpWebResponse webResponse = (HttpWebResponse) httpWebRequest.GetResponse()) {
											using (Stream responseStream = webResponse.GetResponseStream()) {
												// FileMode.Create overwrites an existing file, so
												// two images whose URLs end in the same name share
												// one local file.
												using (FileStream fileStream = new FileStream(downloadedFilepath, FileMode.Create)) {
														responseStream.CopyTo(fileStream);
												}
											}
										}
										localImagesArray.Add(downloadedFilepath);

										InsertLog(DateTime.Now + ": Download Succeeded - " + imageDownloadUrl + Environment.NewLine);
										InsertLog(Environment.NewLine);


										break;
									} catch (Exception ee) {
										InsertLog(DateTime.Now + ": Download Failed - [TRYCOUNT-" + retryCount + Environment.NewLine);
										InsertLog(Environment.NewLine);

										if (retryCount < 4) {
											Thread.Sleep(2000);
										} else {
											break;
										}
									}
								}
							}

							// txtAd.txt is rewritten with one local path per line, even when every
							// download failed and the list is empty.
							File.WriteAllLines(Application.StartupPath + "//txtAd.txt", localImagesArray);
							try {
								// The form reloads before advertisementArray is replaced, and
								// errors from either step are ignored.
								GlobalStatic.form1.AdLoad();
							} catch {
							}
							try {
								GlobalStatic.advertisementArray = localImagesArray;
							} catch {
							}
						} else {
							InsertLog(DateTime.Now + ": Received Command-ADVERTISEMENT but no images received" + Environment.NewLine);
							InsertLog(Environment.NewLine);
						}
					} else {
						InsertLog(DateTime.Now + ": Received Command-ADVERTISEMENT but no images received" + Environment.NewLine);
						InsertLog(Environment.NewLine);
					}
				} else if (outgoingMsg.Action.ToString().Trim().ToLower() == "audios") {
					// Each clip is fetched only when it is missing or its size differs from the
					// one announced, and then it is played.
					if (outgoingMsg.Audios != null) {
						if (outgoingMsg.Audios.Count >= 1) {
							for (int i = 0; i < outgoingMsg.Audios.Count; i++) {
								string filename = GetFileNameFromUrl(outgoingMsg.Audios[i].DownloadPath);
								string savePath = Application.StartupPath + "\\_audios";

								try {
									if (!Directory.Exists(savePath)) {
										Directory.CreateDirectory(savePath);
										try {
											DirectoryInfo dInfo = new DirectoryInfo(savePath);
											DirectorySecurity dSecurity = dInfo.GetAccessControl();
											dSecurity.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), FileSystemRights.FullControl,
																		InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit, PropagationFlags.NoPropagateInherit, AccessControlType.Allow));
											dInfo.SetAccessControl(dSecurity);
										} catch {
										}
									}
								} catch {
								}

								if (!Directory.Exists(savePath)) {
									InsertLog(DateTime.Now + ": CreateDirectory failed." + Environment.NewLine);
									InsertLog(Environment.NewLine);
									continue;
								}

								// overWrite marks an existing file of the wrong size; when the
								// file is absent, downloadMedia stays true and overWrite stays
								// false.
								bool overWrite = false;
								bool downloadMedia = true;
								savePath = savePath + "\\" + filename;

								// A file whose length equals FileSize is reused without a request;
								// for example, FileSize 48213 and a 48213-byte file on disk skip
								// the download.
								if (File.Exists(savePath)) {
									FileInfo fileInfo = new FileInfo(savePath);
									if (fileInfo.Length == outgoingMsg.Audios[i].FileSize) {
										downloadMedia = false;
									} else {
										downloadMedia = true;
										overWrite = true;
									}
								}

								if (downloadMedia) {
									int retryCount = 0;
									while (true) {
										retryCount += 1;
										ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
										HttpWebRequest httpWebRequest = (HttpWebRequest) WebRequest.Create(outgoingMsg.Audios[i].DownloadPath);
										httpWebRequest.Method = "GET";
										try {
											// When overwriting, the old file is deleted first;
											// both branches then write with FileMode.Create.
											if (overWrite) {
												if (File.Exists(savePath)) {
													File.Delete(savePath);
												}

												using (HttpWebResponse webResponse = (HttpWebResponse) httpWebRequest.GetResponse())
												using (Stream responseStream = webResponse.GetResponseStream())
												using (FileStream fileStream = new FileStream(savePath, FileMode.Create)) {
													responseStream.CopyTo(fileStream);
												}

												InsertLog(DateTime.Now + ": Download Succeeded - " + outgoingMsg.Audios[i].DownloadPath + Environment.NewLine);
												InsertLog(Environment.NewLine);
											} else {
												using (HttpWebResponse webResponse = (HttpWebResponse) httpWebRequest.GetResponse())
												using (Stream responseStream = webResponse.GetResponseStream())
												using (FileStream fileStream = new FileStream(savePath, FileMode.Create)) {
													responseStream.CopyTo(fileStream);
												}

												InsertLog(DateTime.Now + ": Download Succeeded - " + outgoingMsg.Audios[i].DownloadPath + Environment.NewLine);
												InsertLog(Environment.NewLine);
											}

											break;
										} catch (Exception ee) {
											InsertLog(DateTime.Now + ": Download Failed - [TRYCOUNT-" + retryCount + Environment.NewLine);
											InsertLog(Environment.NewLine);

											// Same four-attempt, two-second retry as for
											// advertisement images.
											if (retryCount < 4) {
												Thread.Sleep(2000);
											} else {
												break;
											}
										}
									}
								}

								// Playback is queued on the thread pool even when every download
								// attempt failed. savePath is declared inside the loop, so each
								// queued item plays its own clip path.
								ThreadPool.QueueUserWorkItem(tmsPlayAudio => {
									AudioProcessor audioProcessor = new AudioProcessor();
									audioProcessor.PlayAudio(savePath);
								});
							}
						} else {
							InsertLog(DateTime.Now + ": Received Command-AUDIOS but no Audios received" + Environment.NewLine);
							InsertLog(Environment.NewLine);
						}
					} else {
						InsertLog(DateTime.Now + ": Received Command-AUDIOS but no Audios received" + Environment.NewLine);
						InsertLog(Environment.NewLine);
					}
				} else if (outgoingMsg.Action.ToString().Trim().ToLower() == "appedit_request") {
					
				} else if (outgoingMsg.Action.ToString().Trim().ToLower() == "dqr_handle") {
					// Display assets arrive grouped by category; they are downloaded into
					// per-category folders, recorded through Database.InsertDQRTbl, and then the
					// form reloads them.
					if (outgoingMsg.DqrInfo != null) {
						if (outgoingMsg.DqrInfo.CategoryData != null) {
							if (outgoingMsg.DqrInfo.CategoryData.Count > 0) {
								Database.ExecuteSql("SELECT * FROM dqrtbl");

								string localDQRDir = Application.StartupPath + "\\dqrfolder";
								// Each folder's existence is checked with Directory.Exists
								// afterwards. A missing folder ends the whole handler through
								// return, so no category is processed and DQRLoad is not called.
								GlobalStatic.CreateDirectory(localDQRDir);
								if (!Directory.Exists(localDQRDir)) {
									InsertLog(DateTime.Now + ": CreateDirectory failed." + Environment.NewLine);
									InsertLog(Environment.NewLine);
									return;
								}

								string catDirImage = localDQRDir + "\\Image";
								GlobalStatic.CreateDirectory(catDirImage);
								string catDirAmount = localDQRDir + "\\Amount";
								GlobalStatic.CreateDirectory(catDirAmount);
								string catDirExample = localDQRDir + "\\Example";
								GlobalStatic.CreateDirectory(catDirExample);
								string catDirFont = localDQRDir + "\\FontFamily";
								GlobalStatic.CreateDirectory(catDirFont);
								string catDirSuccess = localDQRDir + "\\SuccessStory";
								GlobalStatic.CreateDirectory(catDirSuccess);
								string catDirSound = localDQRDir + "\\Sound";
								GlobalStatic.CreateDirectory(catDirSound);
								if (!Directory.Exists(localDQRDir)) {
									InsertLog(DateTime.Now + ": CreateDirectory failed." + Environment.NewLine);
									InsertLog(Environment.NewLine);
									return;
								}
								if (!Directory.Exists(catDirImage)) {
									InsertLog(DateTime.Now + ": (Image) Directory does not exists." + Environment.NewLine);
									InsertLog(Environment.NewLine);
									return;
								}
								if (!Directory.Exists(catDirAmount)) {
									InsertLog(DateTime.Now + ": (Amount) Directory does not exists." + Environment.NewLine);
									InsertLog(Environment.NewLine);
									return;
								}
								if (!Directory.Exists(catDirExample)) {
									InsertLog(DateTime.Now + ": (Example) Directory does not exists." + Environment.NewLine);
									InsertLog(Environment.NewLine);
									return;
								}
								if (!Directory.Exists(catDirFont)) {
									InsertLog(DateTime.Now + ": (FontFamily) Directory does not exists." + Environment.NewLine);
									InsertLog(Environment.NewLine);
									return;
								}
								if (!Directory.Exists(catDirSuccess)) {
									InsertLog(DateTime.Now + ": (SuccessStory) Directory does not exists." + Environment.NewLine);
									InsertLog(Environment.NewLine);
									return;
								}
								if (!Directory.Exists(catDirSound)) {
									InsertLog(DateTime.Now + ": (Sound) Directory does not exists." + Environment.NewLine);
									InsertLog(Environment.NewLine);
									return;
								}

								// Each category has its own try, so an error in one is logged and
								// the next category still runs.
								for (int i = 0; i < outgoingMsg.DqrInfo.CategoryData.Count; i++) {
									try {
										// Categories with a null or empty image list are skipped
										// without a log entry.
										if (outgoingMsg.DqrInfo.CategoryData[i].ImageData == null) {
											continue;
										}
										if (outgoingMsg.DqrInfo.CategoryData[i].ImageData.Count <= 0) {
											continue;
										}

										string catmain = "";
										string name = "";
										string addqr = "";
										string imagewidth = "";
										string imageheight = "";
										string center = "";
										string imagepositionx = "";
										string imagepositiony = "";
										string exampletext = "";
										string fontfamily = "";
										string fontcolor = "";
										string fontsize = "";
										string textpositionx = "";
										string textpositiony = "";

										try {
											catmain = outgoingMsg.DqrInfo.CategoryData[i].CategoryName.ToString();
										} catch {
										}
										if (string.IsNullOrWhiteSpace(catmain)) {
											InsertLog(DateTime.Now + ": No Category found - Index " + i + Environment.NewLine);
											InsertLog(Environment.NewLine);
											continue;
										}
										// Only these six category names are accepted; any other
										// name is logged by its index and skipped.
										if (catmain.ToString().ToLower().Trim() != "failed" && catmain.ToString().ToLower().Trim() != "success" && catmain.ToString().ToLower().Trim() != "pending" && catmain.ToString().ToLower().Trim() != "fontfamily" && catmain.ToString().ToLower().Trim() != "image" && catmain.ToString().ToLower().Trim() != "sound") {
											InsertLog(DateTime.Now + ": Category not matching - Index " + i + Environment.NewLine);
											InsertLog(Environment.NewLine);
											continue;
										}

										// Layout fields are optional; a null one stays an empty
										// string and is stored that way.
										try {
											name = outgoingMsg.DqrInfo.CategoryData[i].DQRName.ToString();
										} catch {
										}
										try {
											addqr = outgoingMsg.DqrInfo.CategoryData[i].AddQr.ToString();
										} catch {
										}
										try {
											imagewidth = outgoingMsg.DqrInfo.CategoryData[i].ImageWidth.ToString();
										} catch {
										}
										try {
											imageheight = outgoingMsg.DqrInfo.CategoryData[i].ImageHeight.ToString();
										} catch {
										}
										try {
											center = outgoingMsg.DqrInfo.CategoryData[i].Center.ToString();
										} catch {
										}
										try {
											imagepositionx = outgoingMsg.DqrInfo.CategoryData[i].ImagePositionX.ToString();
										} catch {
										}
										try {
											imagepositiony = outgoingMsg.DqrInfo.CategoryData[i].ImagePositionY.ToString();
										} catch {
										}
										try {
											exampletext = outgoingMsg.DqrInfo.CategoryData[i].ExampleText.ToString();
										} catch {
										}
										try {
											fontfamily = outgoingMsg.DqrInfo.CategoryData[i].FontFamily.ToString();
										} catch {
										}
										try {
											fontcolor = outgoingMsg.DqrInfo.CategoryData[i].FontColor.ToString();
										} catch {
										}
										try {
											fontsize = outgoingMsg.DqrInfo.CategoryData[i].FontSize.ToString();
										} catch {
										}
										try {
											textpositionx = outgoingMsg.DqrInfo.CategoryData[i].TextPositionX.ToString();
										} catch {
										}
										try {
											textpositiony = outgoingMsg.DqrInfo.CategoryData[i].TextPositionY.ToString();
										} catch {
										}

										for (int j = 0; j < outgoingMsg.DqrInfo.CategoryData[i].ImageData.Count; j++) {
											string downloadedPath = "";
											string fileURL = "";
											string fileName = "";
											string customizedFileName = "";

											try {
												customizedFileName = outgoingMsg.DqrInfo.CategoryData[i].ImageData[j].FileName;
											} catch {
											}
											try {
												fileName = outgoingMsg.DqrInfo.CategoryData[i].ImageData[j].Name;
											} catch {
											}
											try {
												fileURL = outgoingMsg.DqrInfo.CategoryData[i].ImageData[j].FilePath;
											} catch {
											}

											// Categories map to folders this way: image to Image,
											// success to Amount, failed to Example, fontfamily to
											// FontFamily, pending to SuccessStory, and sound to
											// Sound. The file keeps the name at the end of its
											// URL. An empty or relative URL makes
											// GetFileNameFromUrl throw here, and the category's
											// catch logs it, which ends the rest of that category.
											if (catmain.ToString().ToLower().Trim() == "image") {
												downloadedPath = catDirImage + "\\" + GetFileNameFromUrl(fileURL);
											} else if (catmain.ToString().ToLower().Trim() == "success") {
												downloadedPath = catDirAmount + "\\" + GetFileNameFromUrl(fileURL);
											} else if (catmain.ToString().ToLower().Trim() == "failed") {
												downloadedPath = catDirExample + "\\" + GetFileNameFromUrl(fileURL);
											} else if (catmain.ToString().ToLower().Trim() == "fontfamily") {
												downloadedPath = catDirFont + "\\" + GetFileNameFromUrl(fileURL);
											} else if (catmain.ToString().ToLower().Trim() == "pending") {
												downloadedPath = catDirSuccess + "\\" + GetFileNameFromUrl(fileURL);
											} else if (catmain.ToString().ToLower().Trim() == "sound") {
												downloadedPath = catDirSound + "\\" + GetFileNameFromUrl(fileURL);
											}

											if (string.IsNullOrWhiteSpace(fileURL)) {
												InsertLog(DateTime.Now + ": Category size empty for selected category - Index " + i + ", " + j + Environment.NewLine);
												InsertLog(Environment.NewLine);
											}

											try {
												int retryCount = 0;
												while (true) {
													retryCount += 1;
													ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
													// WebRequest.Create sits outside the inner try, so a
													// URL it rejects leaves the retry loop at once. It
													// is logged by the catch below and is not retried.
													HttpWebRequest httpWebRequest = (HttpWebRequest) WebRequest.Create(fileURL);
													httpWebRequest.Method = "GET";
													try {
														using (HttpWebResponse webResponse = (HttpWebResponse) httpWebRequest.GetResponse()) {
															using (Stream responseStream = webResponse.GetResponseStream()) {
																using (FileStream fileStream = new FileStream(downloadedPath, FileMode.Create)) {
																	responseStream.CopyTo(fileStream);
																}
															}
														}
                                                        // A row is inserted only after the file has been
                                                        // written. If the insert throws, the attempt counts
                                                        // as failed and the file is downloaded again on the
                                                        // next try.
                                                        Database.InsertDQRTbl( DateTime.Now.ToString(), catmain, name, addqr, imagewidth, imageheight, center, imagepositionx, imagepositiony, exampletext, fontfamily, fontcolor, fontsize, textpositionx, textpositiony, fileName, customizedFileName, downloadedPath, "", "","","","","","","");
													

														InsertLog(DateTime.Now + ": Download Succeeded - " + fileURL + Environment.NewLine);
														InsertLog(Environment.NewLine);
														break;
													} catch (Exception ee) {
														InsertLog(DateTime.Now + ": (Index - " + i + ", " + j + ") Download Failed - [TRYCOUNT-" + retryCount + Environment.NewLine);
														InsertLog(Environment.NewLine);

														if (retryCount < 4) {
															Thread.Sleep(2000);
														} else {
															break;
														}
													}
												}
											} catch (Exception downloadEx) {
												InsertLog(DateTime.Now + ": Exception- " + downloadEx.Message + Environment.NewLine);
												InsertLog(Environment.NewLine);
											}
										}
									} catch (Exception categoryEx) {
										InsertLog(DateTime.Now + ": Exception- " + categoryEx.Message + Environment.NewLine);
										InsertLog(Environment.NewLine);
									}
								}

								try {
									// Runs once after all categories, whether or not any download
									// succeeded.
									GlobalStatic.form1.DQRLoad();
								} catch {
								}
							}
						}
					}
				}
			} catch (Exception ex) {
				InsertLog(DateTime.Now + " - Tms_Offline_WebSoc_MessageReceived - Exception: " + ex.Message + Environment.NewLine);
				InsertLog(Environment.NewLine);
			}
		}

		/// <summary>
		/// Logs the socket error and, if the socket is no longer Open, marks the link disconnected;
		/// reopening is left to the monitor thread.
		/// </summary>
		public static void Tms_Offline_WebSoc_Error(object sender, SuperSocket.ClientEngine.ErrorEventArgs e) {
			try {
				if (tmsSocket.State != WebSocketState.Open) {
					isConnected = false;
					connectedStatus = tmsSocket.State.ToString();
					InsertLog("FE2 - Closed - " + DateTime.Now + Environment.NewLine);
				}

				InsertLog(DateTime.Now + " - Tms_Offline_WebSoc_Error - Exception: " + e.Exception.Message + Environment.NewLine);
				InsertLog(Environment.NewLine);
			} catch (Exception ex) {
				InsertLog(DateTime.Now + " - Tms_Offline_WebSoc_Error - Exception: " + ex.Message + Environment.NewLine);
				InsertLog(Environment.NewLine);
			}
		}

		/// <summary>
		/// Runs on its own thread while tmsOffline is true and polls the socket state: every second
		/// while Open, with ping and pong checks, and every three seconds in the other states
		/// handled. A ThreadAbortException from Start or Stop is caught and logged, and the thread
		/// ends.
		/// </summary>
		public static void TmsOffline_CheckState() {
			try {
				while (tmsOffline) {
					// None means the socket has not connected; only the status fields are updated.
					if (tmsSocket.State == WebSocketState.None) {
						InsertLog("FF1 - None - " + DateTime.Now + Environment.NewLine);

						isConnected = false;
						connectedStatus = tmsSocket.State.ToString();
						Thread.Sleep(3000);
					} else if (tmsSocket.State == WebSocketState.Open) {
						InsertLog("FF2 - Open - " + DateTime.Now + Environment.NewLine);

						isConnected = true;
						connectedStatus = tmsSocket.State.ToString();
						try {
							TimeSpan ts;
							// With pingInterval 20, a ping goes out once more than 20 seconds have
							// passed since the last one. If the last pong is then more than 40
							// seconds old, the link is closed and reopened. If pongs stop at t=0,
							// pings go out near t=21 and t=42, and the second one triggers the
							// reconnect.
							ts = DateTime.Now - pingTime;
							if (ts.TotalSeconds > pingInterval) {
								IncomingSocketMsgModel incomingMsg = new IncomingSocketMsgModel();
								incomingMsg.Action = "tms_ping";
								incomingMsg.Key = key;
								incomingMsg.MerchantName = merchantname;
								incomingMsg.Msg = "";
								incomingMsg.PosName = posname;

								tmsSocket.Send(JsonConvert.SerializeObject(incomingMsg));
								InsertLog("FF2 - TMS - Ping  Sent " + DateTime.Now + Environment.NewLine);

								pingTime = DateTime.Now;

								ts = DateTime.Now - pongTime;
								if (ts.TotalSeconds > pingInterval + pingInterval) {
									// Not Connected.
									isConnected = false;
									isOpen = false;

									InsertLog("FF2 - No Pong - " + DateTime.Now + Environment.NewLine);
									// Close, a three-second pause, then Open on the same socket
									// object. Both timers are reset, so the reopened link gets a
									// full interval before the next check.
									tmsSocket.Close();
									Thread.Sleep(3000);

									tmsSocket.Open();

									pingTime = DateTime.Now;
									pongTime = DateTime.Now;
								}
							}
						} catch (Exception e) {
							InsertLog(DateTime.Now + " - TmsOffline_CheckState - Exception: " + e.Message + Environment.NewLine);
							InsertLog(Environment.NewLine);
						}

						Thread.Sleep(1000);
					} else if (tmsSocket.State == WebSocketState.Closed) {
						InsertLog("FF3 - Closed - " + DateTime.Now + Environment.NewLine);

						// Closed only updates the status, and then the loop waits three seconds.
						isConnected = false;
						connectedStatus = tmsSocket.State.ToString();
						Thread.Sleep(3000);
					} else if (tmsSocket.State == WebSocketState.Closing) {
						InsertLog("FF4 - Closing - " + DateTime.Now + Environment.NewLine);

						// Closing triggers Open on the same socket, and then the loop waits three
						// seconds.
						isConnected = false;
						connectedStatus = tmsSocket.State.ToString();
						if (tmsSocket.State != WebSocketState.None) {
							tmsSocket.Open();
						}
						Thread.Sleep(3000);
					}
				}
			} catch (ThreadAbortException TE) {
				InsertLog(DateTime.Now + " - TmsOffline_CheckState - Exception: " + TE.Message + Environment.NewLine);
				InsertLog(Environment.NewLine);
			} catch (Exception Ex) {
				InsertLog(DateTime.Now + " - TmsOffline_CheckState - Exception: " + Ex.Message + Environment.NewLine);
				InsertLog(Environment.NewLine);
			}
		}


		/// <summary>
		/// Adds an entry at the front, so the newest text comes first. The buffer is cut to its
		/// first 8000 characters before the insert, so it can exceed 8000 by one entry: at 8100
		/// characters, the oldest 100 are dropped and a 50-character entry leaves 8050.
		/// </summary>
		public static void InsertLog(string log) {
			lock (logLock) {
				if (tmsLog.Length > 8000) {
					tmsLog = tmsLog.Substring(0, 8000);
				}

				tmsLog = tmsLog.Insert(0, log);
			}
		}

	}
}
