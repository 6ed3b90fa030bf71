/*
 * Holds two private fields, and its Initialize, OnDisable and Main bodies are empty, so attaching
 * it adds no behavior.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using System.Runtime.CompilerServices;

[Serializable]
public class TargetFlag : MonoBehaviour
{
	private object originatingSystem;

	private GameObject actualTarget;

	public TargetFlag()
	{
	}

	public virtual void Initialize(object targetingSystem)
	{
	}

	public virtual void OnDisable()
	{
	}

	public virtual void Main()
	{
	}
}
