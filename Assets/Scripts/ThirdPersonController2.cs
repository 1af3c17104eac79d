/// <summary>
/// A serializable subclass of ThirdPersonController that declares nothing of its own.
/// </summary>
[System.Serializable]
public class ThirdPersonController2 : ThirdPersonController {
}
