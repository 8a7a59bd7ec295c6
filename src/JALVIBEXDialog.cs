using UnityEngine;

/// <summary>
/// Shows and hides its content; the dialog object itself stays active so it can be found by name.
/// </summary>
public class JALVIBEXDialog : MonoBehaviour
{
	public GameObject content;

	public void Show()
	{
		content.SetActive(true);
	}

	public void Hide()
	{
		content.SetActive(false);
	}
}
