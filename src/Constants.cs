/*
 * When enabled, posts a form to a drawing endpoint on Global.serverName, waits for the reply,
 * parses it as JSON and prints its bPattern1 field; the public string fields are not read here.
 */
using UnityEngine;
using System.Collections;

public class Constants : MonoBehaviour
{
	public string apiKey = "<YOUR API KEY>";
	public string secretKey = "<YOUR SECRET KEY>";
	public string projectNo = "<YOUR PROJECT NUMBER>";
	public string userId = "<YOUR REGISTRATION ID>";
	public string callBackMethod = "Success";
	public string gameObjectName = "app42Msg";
	
  void OnEnable()
	{
	   // The coroutine is started by its name as a string, so renaming download would stop it from
	   // running.
	   StartCoroutine("download");
	}

IEnumerator download()
    {
	print("HERE");
        string url = Global.serverName + "/ws/?c=play&func=receivedrawing";
 
        WWWForm form = new WWWForm();
        form.AddField("iPlayID", 818);
        WWW w = new WWW(url, form);
 
        // Yields once per frame until the request finishes.
        while (!w.isDone )
        {
            yield return 0;
        }
        // On error, only a message is printed and nothing is parsed.
        if (w.error != null)
        {
            print("its error");
        }
        else
        {
			print ("HERE  1 " + Time.time);
            JSONNode N = JSON.Parse(w.text);
			
            print("WWW " + N["bPattern1"].ToString());
			
        }
    }
}
