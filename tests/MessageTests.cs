using System.Collections;
using UnityEngine;
using Xunit;

public class MessageTests
{
	public class Receiver : MonoBehaviour
	{
		public string heard = "";
		public virtual void Ping(string from) { heard += "base "; }
		public void Poke() { heard += "poke "; }
		public IEnumerator Later() { heard += "begun "; yield return null; heard += "ended "; }
	}

	public class Derived : Receiver
	{
		public new void Ping(string from) { heard += "derived:" + from + " "; }
	}

	[Fact]
	public void MessagesReachTheMostDerivedReceiverOfActiveObjectsOnly()
	{
		Build.NewLevel("test_level");
		GameObject go = Build.Object("receiver", null, typeof(Derived));
		Derived receiver = (Derived)go.GetComponent(typeof(Derived));
		go.SendMessage("Ping", "a");
		go.SendMessage("Poke", 42);
		go.SendMessage("Later");
		Assert.Equal("derived:a poke begun ", receiver.heard);
		Host.Step();
		Assert.Equal("derived:a poke begun ended ", receiver.heard);
		go.active = false;
		go.SendMessage("Poke", SendMessageOptions.DontRequireReceiver);
		Assert.Equal("derived:a poke begun ended ", receiver.heard);
		Assert.Empty(Host.errors);
		go.active = true;
		go.SendMessage("Missing");
		Assert.Equal("SendMessage Missing has no receiver!", Assert.Single(Host.errors));
	}
}
