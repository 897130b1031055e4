/*
 * Runs HTTP GET and POST requests as coroutines on one shared component and hands the response
 * text to a callback. The ins property creates that component on demand, and the wrapper methods
 * start the coroutines on it. GET failures pass the error text to the callback, while POST network
 * failures are only logged.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

namespace VP
{
    using System;
    using Object = UnityEngine.Object;

    public class HttpApi : MonoBehaviour
    {
        private static HttpApi _ins;
        public static HttpApi ins
        {
            get
            {
                if (_ins == null)
                {
                    // Requires an object named Main Camera in the scene to host the component.
                    _ins = GameObject.Find("Main Camera").AddComponent<HttpApi>();
                }
                return _ins;
            }
        }
        public HttpApi()
        {
            // The most recently constructed instance becomes the shared one.
            _ins = this;
        }
        public void GetRequest2(string url, Action<string> callback)
        {
            // The coroutine runs on this component, so its object must stay active until the
            // callback fires.
            StartCoroutine(GetRequest(url,callback));

        }
        public void PostRequest2(string url, string postData, Action<string> callback)

        {
            StartCoroutine(PostRequest(url, postData, callback));
        }

        public IEnumerator GetRequest(string url, Action<string> callback)
        {
            using (UnityWebRequest webRequest = UnityWebRequest.Get(url))
            {
                // 发送请求并等待
                yield return webRequest.SendWebRequest();

                // 检查请求是否成功
                if (!string.IsNullOrEmpty(webRequest.error))
                {
                    Debug.LogError(webRequest.error);
                    // The callback receives the error message in place of a body.
                    callback(webRequest.error);
                }
                else
                {
                    callback(webRequest.downloadHandler.text);
                }
            }
        }

        public IEnumerator PostRequest(string url, string postData,Action<string> callback)
        {
            if (postData==null)
            {
                // A null body is sent as zero bytes.
                postData = "";

            }
            // 创建UploadHandlerRaw对象
            UploadHandler uploadHandler = new UploadHandlerRaw(System.Text.Encoding.UTF8.GetBytes(postData));

            // 创建DownloadHandlerBuffer对象用于接收响应
            DownloadHandler downloadHandler = new DownloadHandlerBuffer();
            // 创建UnityWebRequest并设置POST方法和数据
            using (UnityWebRequest webRequest = new UnityWebRequest(url, "POST", downloadHandler, uploadHandler))
            {
                webRequest.SetRequestHeader("Content-Type", "application/json"); // 设置Content-Type头

                // 发送请求并等待
                yield return webRequest.SendWebRequest();

                // 检查请求是否成功
                if (webRequest.isNetworkError)
                {
                    // HTTP error statuses skip this branch and reach the callback with their body;
                    // here the callback is not invoked.
                    Debug.Log( webRequest.error);
                }
                else
                {
                    callback(webRequest.downloadHandler.text);
                }
            }
        }



    }

}
