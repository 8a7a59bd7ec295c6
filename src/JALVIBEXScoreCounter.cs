using UnityEngine;
using UnityEngine.UI;

public class JALVIBEXScoreCounter : MonoBehaviour
{
	private int score;

	public int GetScore()
	{
		return score;
	}

	/// <summary>
	/// The game logic's Awake can call this before this Awake, so the Text is looked up here.
	/// </summary>
	public void SetScore(int value)
	{
		score = value;
		GetComponent<Text>().text = score.ToString();
	}

	public void SetEnabled(bool enabled)
	{
		GetComponent<Text>().enabled = enabled;
	}

	void OnScoreChange(int delta)
	{
		SetScore(score + delta);
	}
}
