using UnityEngine;

/// <summary>
/// 随主题切换图片的Sliced精灵
/// </summary>

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[ExecuteInEditMode]
public class tk2dThemeSlicedSprite : tk2dSlicedSprite
{
	/// <summary>
	/// The theme name is resolved before the base builds the mesh.
	/// </summary>
	public override void Build() 
    {
        ThemedSpriteName();
        base.Build();
	}

    public void ChangeTheme()
    {
        spriteName = ThemedSpriteName();
    }

    string ThemedSpriteName()
    {
        // Strips "_black", then adds it back only under the "black" theme when the collection
        // holds that sprite. So "btn_black" in a light theme becomes "btn".
        string newName = spriteName.Replace("_black", string.Empty);
        // 使用当前主题的SpriteName
        if (ChangeThemeCtrl.currentTheme == "black"
            && !string.IsNullOrEmpty(newName) && Collection.GetSpriteIdByName(newName + "_black", -1) >= 0)
        {
            newName += "_black";
        }
        
        return newName;
    }

    protected override void UpdateMaterial()
    {
        // 设置Sprite的Name
        string newName = ThemedSpriteName();
        if(spriteName == newName)
        {
            // The name already matches the theme, so the base sets the material and the collider is refreshed.
            base.UpdateMaterial();
            UpdateCollider();
            return;
        }

        // 由于是更新操作，只要设置SpriteName即可
        spriteName = newName;
    }
}
