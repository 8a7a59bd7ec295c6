using UnityEngine;
using UnityEngine.UI;

public class JALVIBEXMoveCounter : MonoBehaviour
{
	private int moves;

	public int GetMoves()
	{
		return moves;
	}

	/// <summary>
	/// The game logic's Awake can call this before this Awake, so the Text is looked up here.
	/// </summary>
	public void SetMoves(int value)
	{
		moves = value;
		GetComponent<Text>().text = moves.ToString();
	}

	private void Start()
	{
		OnSettingsClosed();
	}

	private void OnSettingsClosed()
	{
		GetComponent<Text>().enabled = JALVIBEXSettingsManager.GetInstance().GetBool("preferences.showTimeMoves");
	}

	void OnPerformMove()
	{
		SetMoves(moves + 1);
	}

	void OnDealStart()
	{
		SetMoves(0);
	}
}
