/// <summary>
/// Component with no behavior: its constructor and Main are empty.
/// </summary>
[System.Serializable]
public class ControllerMoveAnimation : UnityEngine.MonoBehaviour {
    public ControllerMoveAnimation() {
    }
    public void Main() {
    }
}
