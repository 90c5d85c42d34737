using UnityEngine;

/// <summary>
/// An on/off switch of the options panel (music, sound): the On or the Off sprite shows the state, and the ball
/// (Switch) stands at the end of the shown one. Its ProcedurallyAnimatedButton takes the touches.
/// </summary>
public class OptionsSwitch : MonoBehaviour
{
	public tk2dSprite On;
	public tk2dSprite Off;
	public tk2dSprite Switch;

	public void SetState(bool on)
	{
		On.gameObject.SetActive(on);
		Off.gameObject.SetActive(!on);
		Vector3 ball = Switch.transform.localPosition;
		ball.x = on ? Mathf.Abs(ball.x) : -Mathf.Abs(ball.x);
		Switch.transform.localPosition = ball;
	}
}
