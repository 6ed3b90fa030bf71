using UnityEngine;
using Boo.Lang.Runtime;

[System.Serializable]
public class DialogInput : MonoBehaviour
{
	public SpawnDialog dialog;
	private TextMesh input;
	public Transform inputCursor;
	public float blinkInterval;
	private Vector3 originalCursorPosition;
	
	private float blinkTimer;
	bool cursorShown;
	
	public DialogInput(){ blinkInterval = 0.4f; }
	//{{--
	//Constructor
	//--}}
	
	public virtual void Start()
	{
		input = ((TextMesh) GetComponent(typeof(TextMesh)));
		originalCursorPosition = inputCursor.position;
		DefaultText();
	}
	
	/// <summary>
	/// When the dialog has default text, shows it and moves the cursor right by the rendered text
	/// width so it sits after the last character.
	/// </summary>
	public virtual void DefaultText(){
		string def = dialog.inputDefaultText;
		
		if(def.Length > 0){
			print(RuntimeServices.op_Addition("input text = ", def));
			input.text = def;
			float cursorX = originalCursorPosition.x + input.renderer.bounds.size.x;
			inputCursor.position = new Vector3(cursorX, inputCursor.position.y, inputCursor.position.z);
		}
	}

	/// <summary>
	/// Typed characters go into the field and a backspace takes the last one off; the cursor sits
	/// after the text and blinks every blinkInterval of real time, as dialogs pause the game.
	/// </summary>
	public virtual void Update()
	{
		foreach(char typed in Input.inputString){
			if(typed == '\b'){
				if(input.text.Length > 0)
					input.text = input.text.Substring(0, input.text.Length - 1);
			}
			else
				input.text += typed;
		}
		float cursorX = originalCursorPosition.x + input.renderer.bounds.size.x;
		inputCursor.position = new Vector3(cursorX, inputCursor.position.y, inputCursor.position.z);
		blinkTimer += Timer.deltaTime;
		if(blinkTimer >= blinkInterval){
			blinkTimer = 0;
			cursorShown = !cursorShown;
			inputCursor.gameObject.active = cursorShown;
		}
	}

	/// <summary>
	/// Whitespace-only input is ignored, and surrounding spaces are stripped from the reply.
	/// </summary>
	public virtual void Accept()
	{
		if(input.text.Trim() != string.Empty)
			dialog.Respond(input.text.Trim());
	}
}
