/*
 * Shows a stacking message log and an objective line that is typed in. Log clones the template
 * TimedText, adds the clone to messages and, once the count exceeds maxNumberOfMessages, deletes
 * the oldest; Delete and ReorderMessages stack the remaining messages downward from the template's
 * position. Start must run before Log, because it creates the list and records that position.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[System.Serializable]
public class Console : MonoBehaviour
{
	public TimedText originalText;
	public TextMesh objectiveText;
	public float verticalSeparation;
	public int maxNumberOfMessages;
	public float messageLifeTime;
	private Vector3 originalTextPosition;
	
	public ArrayList messages;
	int currentNumberOfMessages;
	
	public Console(){ messageLifeTime = 5; }
	//{{--
	//Constructor
	//--}}
	
	// Use this for initialization
	public virtual void Start()
	{
		originalTextPosition = originalText.transform.position;
		messages = new ArrayList();
	}

	public virtual void Log(string message)
	{
		TimedText messageClone = ((TimedText) (Instantiate(originalText)));
		messageClone.Initialize(message, this);
		messages.Add(messageClone);
		
		// Delete already restacks the remaining messages, so ReorderMessages is called only in the
		// else branch.
		if(messages.Count > maxNumberOfMessages)
			Delete((TimedText) RuntimeServices.Coerce(messages[0], typeof(TimedText)));
		else
			ReorderMessages();
	}
	
	public virtual void NewObjective(string message){
		objectiveText.gameObject.active = true;
		StartCoroutine_Auto(TypeInObjective(RuntimeServices.op_Addition("OBJECTIVE: ", message)));
	}
	
	public virtual IEnumerator TypeInObjective(string objective){
		objectiveText.text = string.Empty;
		
		int count = 0;
		// The test is <= so that the last pass shows the whole string: for "AB", count runs 0, 1,
		// 2.
		while(count <= objective.Length){
			objectiveText.text = objective.Substring(0, count);
			objectiveText.gameObject.audio.Play();
			yield return new WaitForSeconds(0.01f);
			count = checked(count + 1);
		}
		
		yield break;
	}
	
	public virtual void ClearObjective(){
		objectiveText.transform.parent = null;
		objectiveText.gameObject.active = false;
	}
	
	public virtual void ReorderMessages(){
		int count = 0;
		while(count < messages.Count){
			((TimedText) messages[count]).transform.position = originalTextPosition;
			// originalTextPosition acts as a running cursor and is reset from the template
			// afterwards, so a separation of 0.5 places the messages at y, y-0.5, y-1 on every
			// call.
			originalTextPosition.y = originalTextPosition.y - verticalSeparation;
			count = checked(count + 1);
		}
		originalTextPosition = originalText.transform.position;
	}
	
	public virtual void Delete(TimedText message){
		messages.Remove(message);
		Destroy(message.gameObject);
		ReorderMessages();
	}
}
