using UnityEngine;

/// <summary>
/// A screen of the scene that no code draws; it only has to be there to be switched off.
/// </summary>
public class CreateGameUI : MonoBehaviour
{
}
