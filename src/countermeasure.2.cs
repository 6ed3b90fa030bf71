using UnityEngine;

/// <summary>
/// Differs from Countermeasure only by letter case and holds no members.
/// </summary>
public class countermeasure : MonoBehaviour
{
}
