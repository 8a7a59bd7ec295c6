using UnityEngine;

/// <summary>
/// Applies the kept layout nearest to the screen's aspect whenever the screen size changes, and
/// gates player input.
/// </summary>
public class JALVIBEXLayoutManager : MonoBehaviour
{
	public class ScreenShape
	{
		public bool IsLandscape()
		{
			return Screen.width >= Screen.height;
		}
	}

	/// <summary>
	/// One entry per row of LayoutData.supportedRatios, null where that ratio has no layout.
	/// </summary>
	public LayoutData[] layouts = new LayoutData[0];

	public readonly ScreenShape Orientation = new ScreenShape();

	private static JALVIBEXLayoutManager instance;
	private Canvas canvas;
	private bool inputEnabled = true;
	private int width;
	private int height;

	private void Awake()
	{
		instance = this;
		canvas = GameObject.Find("MainCanvas").GetComponent<Canvas>();
	}

	public static JALVIBEXLayoutManager GetInstance()
	{
		return instance;
	}

	public bool IsInputEnabled()
	{
		return inputEnabled;
	}

	public void DisableInput()
	{
		inputEnabled = false;
	}

	public void EnableInput()
	{
		inputEnabled = true;
	}

	private void Start()
	{
		Update();
	}

	private void Update()
	{
		if (Screen.width == width && Screen.height == height) return;
		width = Screen.width;
		height = Screen.height;

		float aspect = (float)width / height;
		LayoutData nearest = null;
		float nearestDistance = float.MaxValue;
		for (int i = 0; i < layouts.Length; i++)
		{
			float distance = Mathf.Abs((float)LayoutData.supportedRatios[i, 0] / LayoutData.supportedRatios[i, 1] - aspect);
			if (layouts[i] != null && distance < nearestDistance)
			{
				nearest = layouts[i];
				nearestDistance = distance;
			}
		}
		if (nearest != null) nearest.ApplyToCanvas(canvas);
		canvas.BroadcastMessage("OnLayoutChange", SendMessageOptions.DontRequireReceiver);
		canvas.BroadcastMessage("OnLayoutChangeFinished", SendMessageOptions.DontRequireReceiver);
	}
}
