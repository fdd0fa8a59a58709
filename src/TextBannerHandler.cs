/*
 * Shows a random promotional line on this object's tk2dTextMesh. Start fills the message arrays,
 * then BannerType picks the package, store or hint set; any other value leaves the text unchanged.
 * After setting and committing the text, each setter places imgCheck just left of the centered
 * text.
 */
using UnityEngine;

public class TextBannerHandler : MonoBehaviour 
{
	public string BannerType = string.Empty;
	public string[] storeHintMessage;
	public string[] storeMessage;
	public string[] packageMessages;
	public tk2dSprite imgCheck;
	
	// Use this for initialization
	void Start () 
	{
		// Load must come first because the setters index the arrays it fills; it also replaces any
		// values set in the inspector.
		Load();
		if (BannerType == "package")
			setPackageBanner();
		else if (BannerType == "store")
			setStoreBanner();
		else if (BannerType == "hint")
			setHintBanner();
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	// Load
	void Load()
	{
		// Split on '|' keeps the spaces around each bar, so entries carry leading or trailing
		// blanks.
		storeHintMessage = "Need more hints? Get now! | Difficult? Use a hint! ".Split('|');
		storeMessage = new string[1];
		storeMessage[0] = "Buy any level pack and remove Ads.";
		packageMessages = "Upgrade level packs! | Need more hints? Get now! | Upgrade to Pro! Get more levels now! | Need more levels? Get now! | Get more level packs now! | Difficult? Use a hint! | Funny? Be Pro-user!".Split('|');
	}
	
	/// <summary>
	/// 随机显示一条关卡包提示
	/// </summary>
	public void setPackageBanner()
	{
		// Integer Random.Range excludes the max, so the index stays inside the array.
		gameObject.GetComponent<tk2dTextMesh>().text = packageMessages[Random.Range(0,packageMessages.Length)];
		gameObject.GetComponent<tk2dTextMesh>().Commit();
        SetPositionCheck();
	}
	
	public void setHintBanner()
	{
		gameObject.GetComponent<tk2dTextMesh>().text = storeHintMessage[Random.Range(0,storeHintMessage.Length)];
		gameObject.GetComponent<tk2dTextMesh>().Commit();
        SetPositionCheck();
	}
	
    public void setStoreBanner()
    {
		gameObject.GetComponent<tk2dTextMesh>().text = storeMessage[0];
		gameObject.GetComponent<tk2dTextMesh>().Commit();
        SetPositionCheck();
	}

    void SetPositionCheck()
    {
        if (imgCheck == null)
            return;
        tk2dTextMesh text = gameObject.GetComponent<tk2dTextMesh>();
        Vector2 size = text.GetMeshDimensionsForString(text.text);
        // For text 6 units wide, the check goes to x = -(3 + 0.5) = -3.5, and its y is kept.
        imgCheck.transform.localPosition = Vector3.left * (size.x / 2.0f + 0.5f) + Vector3.up * imgCheck.transform.localPosition.y;
    }
}
