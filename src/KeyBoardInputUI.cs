using UnityEngine;

/// <summary>
/// A component of the scene that no code draws; it only has to be there.
/// </summary>
public class KeyBoardInputUI : MonoBehaviour
{
}
