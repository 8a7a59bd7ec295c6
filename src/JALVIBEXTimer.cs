/*
 * Counts whole seconds of play and deducts a score penalty every GetTimePenaltyInterval seconds.
 * The clock starts paused, runs after a card tap, drag, move or undo, and stops on settings
 * opening, a win or a new deal.
 */
using UnityEngine;
using UnityEngine.UI;

public class JALVIBEXTimer :  MonoBehaviour
{
	public Text labelText;

	public int Seconds 
	{
		get{ return secondsElapsed; }
		set{ secondsElapsed = value; }
	}

	private JALVIBEXScoreCounter scoreCounter;
	private int secondsElapsed;
	private float subsecondsElapsed;
	private int nextPenaltyTime = -1;
	private bool paused = true;

	private Canvas canvas;
	private Text text;

	private void Awake()
	{
		canvas = GameObject.Find("MainCanvas").GetComponent<Canvas>();
		scoreCounter = FindObjectOfType<JALVIBEXScoreCounter>();
		text = GetComponent<Text>();
		text.text = "0:00";
	}

	private void Start()
	{
		var penaltyInterval = JALVIBEXGameLogic.GetInstance().GetTimePenaltyInterval();
		nextPenaltyTime = secondsElapsed + penaltyInterval;
        // Rounds down to a multiple of the interval: 250 seconds with interval 100 gives 350 minus
        // 50, so 300.
        nextPenaltyTime -= nextPenaltyTime % penaltyInterval;
		
		UpdateText();
		
		bool showTime = JALVIBEXSettingsManager.GetInstance().GetBool("preferences.showTimeMoves");
		text.enabled = showTime;
		labelText.enabled = showTime;
	}
	
	private void OnSettingsOpened()
	{
		paused = true;
	}
	
	private void OnSettingsClosed()
	{
		bool showTime = JALVIBEXSettingsManager.GetInstance().GetBool("preferences.showTimeMoves");
		text.enabled = showTime;
		labelText.enabled = showTime;
	}

    private void Update()
	{
		if (paused) return;

		subsecondsElapsed += Time.deltaTime;
		bool updateText = false;
		while (subsecondsElapsed > 1.0f)
		{
			secondsElapsed++;
			subsecondsElapsed -= 1.0f;
			updateText = true;
		}

		if (secondsElapsed >= nextPenaltyTime)
		{
			// Caps the penalty at the current score: at score 1 with a penalty of -2, this
			// broadcasts -1.
			int scorePenalty = Mathf.Min(scoreCounter.GetScore(), -JALVIBEXGameLogic.GetInstance().GetTimePenalty());
			if (JALVIBEXGameLogic.GetInstance().GetTimePenalty() != 0)
				canvas.BroadcastMessage("OnScoreChange", -scorePenalty);
			// The deadline advances even for a zero penalty, by at most one interval per frame.
			nextPenaltyTime += JALVIBEXGameLogic.GetInstance().GetTimePenaltyInterval();
		}
		
		if (updateText)
			UpdateText();
	}

	/// <summary>
	/// Hours appear only above 3600 seconds: 3725 gives 1 hour, 2 minutes and 05 seconds, so
	/// 1:2:05.
	/// </summary>
	public static string FormatTime(int seconds)
	{
		string secondsString = string.Empty;
		int s = seconds;
		if (s > 3600)
		{
			secondsString += (s/3600).ToString() + ":";
			s %= 3600;
		}
		secondsString += (s/60).ToString() + ":";
		s %= 60;
		
		if (s < 10)
			secondsString += "0";
		
		secondsString += s.ToString();

		return secondsString;
	}

	private void UpdateText()
	{
		text.text = FormatTime(secondsElapsed);
	}

	void OnCardTap()
	{
		paused = false;
	}

	void OnCardDrag()
	{
		paused = false;
	}

	void OnGameWon()
	{
		paused = true;
	}

	void OnPerformMove()
	{
		paused = false;
	}

	void OnUndo()
	{
		paused = false;
	}
	
	void OnDealStart()
	{
		paused = true;
		nextPenaltyTime = JALVIBEXGameLogic.GetInstance().GetTimePenaltyInterval();
		secondsElapsed = 0;
		subsecondsElapsed = 0.0f;
		text.text = "0:00";
	}
}
