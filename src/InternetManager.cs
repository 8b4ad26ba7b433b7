/*
 * Sends text commands to a single server URL as a POST form field, optionally encrypted, and turns
 * each reply into a NetResponse<T>. ExecuteRequestAsync starts a retry coroutine. Each attempt
 * goes through SendRequest, whose coroutine waits for the WWW download and hands it to a lambda.
 * That lambda logs the reply, converts it with RawResponseToNetResponse and clears an isWorking
 * flag that the retry loop polls. A success reaches the callback at once, and a failure only after
 * the retries run out.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Class InternetManager.
/// </summary>
public class InternetManager : MonoBehaviour
{
    /// <summary>
    /// if is true, then show log
    /// </summary>
    public bool showLog;

    /// <summary>
    /// Executes the request.
    /// </summary>
    /// <param name="netRequest">The net request.</param>
    /// <param name="callback">The callback.</param>
    public void ExecuteRequestAsync<T>(NetRequest netRequest, Action<NetResponse<T>> callback) where T : class
    {
       // Returns immediately; the callback runs on a later frame.
       StartCoroutine(ExecuteRequestAsyncHandler<T>(netRequest, callback));
    }

    /// <summary>
    /// Executes the request async handler.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="netRequest">The net request.</param>
    /// <param name="callback">The callback.</param>
    /// <returns>IEnumerator.</returns>
    private IEnumerator ExecuteRequestAsyncHandler<T>(NetRequest netRequest, Action<NetResponse<T>> callback) where T : class
    {
        // The response lambda captures isWorking and result, assigns result and clears isWorking;
        // the loop below yields one frame at a time until then.
        bool isWorking = false; 
        NetResponse<T> result = null;
        int times = 0;
        do
        {
            // Counted before sending: with tryToSendNumber of 2 the loop condition passes at times
            // 1 and 2 and fails at 3, so at most three requests go out.
            times++;
            isWorking = true;
            SendRequest(netRequest.request, netRequest.encriptRequest,  (WWW response) =>
                  {
                      try
                      {
                          if(showLog)
                              ShowLog(netRequest.request, response, netRequest.decriptResponse);
                          result =  RawResponseToNetResponse<T>(response, netRequest.decriptResponse);
                      }
                      catch (Exception e)
                      {
                          // Exceptions from logging or from converting the body to T become an
                          // error response carrying the exception message.
                          result = NetResponse<T>.Error(e.Message);
                      }
                      if(result.Successful && callback != null)
                         callback(result);
                      isWorking = false;

                  });

            while (isWorking)
                yield return null;

            // A failure waits delayBeforeNextTry seconds before the loop condition is checked,
            // even after the last attempt.
            if(result.Successful)
                break;
            else
                yield return new WaitForSeconds(netRequest.delayBeforeNextTry);


        } while (times <= netRequest.tryToSendNumber && (result == null || !result.Successful ));
        // Each attempt waits for the lambda, so result is set by now; exceptions thrown by the
        // callback on this failure path are swallowed.
        if(!result.Successful)
        {
            try
            {
                callback(result);
            }
            catch (Exception)
            {

            }
        }
    }

    /// <summary>
    /// Shows the log.
    /// </summary>
    /// <param name="request">The request.</param>
    /// <param name="response">The response.</param>
    private void ShowLog(string request, WWW response, bool decriptResponse)
    {
        if(string.IsNullOrEmpty(response.error))
        {
            // With decryption off the raw text is logged under the encripted label; with it on,
            // the decrypted text is logged instead.
            if (showLog && !decriptResponse )
                Debug.Log("Request: " + request + "\n" +
                          "Response encripted: " + response.text + " ");

            string result = string.Empty ;
           
            if (!string.IsNullOrEmpty(response.text.Trim())){
                result = decriptResponse ? Security.Decrypt(response.text.Trim()): response.text;
            }
            if (showLog && decriptResponse )
                Debug.Log("Request: " + request + "\n" +
                          "Response decripted: " + result );
            
        }
        else
        {
            if (showLog)
                Debug.Log("Request: " + request + "\n" +
                          "Response error: " + response.error + " ");
        }
    }

    /// <summary>
    /// Sends the request.
    /// </summary>
    /// <param name="request">The request.</param>
    /// <param name="callback">The callback.</param>
    private void SendRequest(string request, bool encriptRequest , Action<WWW> callback)
    {
        StartCoroutine(SendRequestHandler(request, encriptRequest, callback));

    }

    /// <summary>
    /// Sends the request handler.
    /// </summary>
    /// <param name="request">The request.</param>
    /// <param name="encriptRequest">if set to <c>true</c> [encript request].</param>
    /// <param name="callback">The callback.</param>
    /// <returns>IEnumerator.</returns>
    private IEnumerator SendRequestHandler(string request, bool encriptRequest, Action<WWW> callback)
    {
        WWWForm form = new WWWForm();
        // The whole command string goes in one form field named data.
        form.AddField("data", encriptRequest ? Security.Encrypt(request) : request);
       
        WWW result = new WWW(StaticValues.baseUrl, form);

        while (!result.isDone)
            yield return null;

        callback(result);
        // Disposed as soon as the callback returns, so callbacks must read text and error
        // synchronously, as the lambda in ExecuteRequestAsyncHandler does.
        result.Dispose();

    }

    /// <summary>
    /// Raws the response to net response.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="response">The response.</param>
    /// <param name="decriptResponse">if set to <c>true</c> [decript response].</param>
    /// <returns>NetResponse&lt;T&gt;.</returns>
    private NetResponse<T> RawResponseToNetResponse<T>(WWW response, bool decriptResponse) where T : class
    {
        NetResponse<T> netResponse;
       
        if (string.IsNullOrEmpty(response.error))
        {
            string result = string.Empty;
            if (!string.IsNullOrEmpty(response.text.Trim()))
            {
                // Decryption uses the trimmed text while the plain path keeps it untrimmed,
                // matching ShowLog.
                result = decriptResponse ? Security.Decrypt(response.text.Trim()) : response.text;
            }
            // The bodies FAIL and NOMATCHFOUND are returned as errors with that word as the
            // message; empty or whitespace-only bodies become "Response is Empty".
            if (result.Equals("FAIL") || result.Equals("NOMATCHFOUND"))
            {
                netResponse = NetResponse<T>.Error(result);
            }
            else if (string.IsNullOrEmpty(result.Trim()))
            {
                netResponse = NetResponse<T>.Error("Response is Empty");
            }
            else
            {
                // For T of string ChangeType returns the text itself; a body that cannot convert
                // to T throws, and the caller turns that into an error response.
                T responseBody = (T)Convert.ChangeType(result, typeof (T));
                netResponse = NetResponse<T>.Success(responseBody);
            }
            
        }
        else  
            netResponse = NetResponse<T>.Error( response.error);
       
        return netResponse;

    }
}
