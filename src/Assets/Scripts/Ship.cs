using UnityEngine;

public class Ship : MonoBehaviour
{
    /// <summary>
    /// Nine sprite slots. standard[i] shows while slot i is not upgraded, and upgrades[i] shows
    /// once it is.
    /// </summary>
    private bool[] upgraded = new bool[9];

    // The sprites to display on the ship
    public GameObject[] standard = new GameObject[9];
    public GameObject[] upgrades = new GameObject[9];

    // Use this for initialization
    private void Start()
    {
        // Check for existing upgrades from save
        bool[] save = GameState.instance.Upgrades;
        // Treats each index of the saved array as an upgrade id.
        for (int i = 0; i < save.Length; i++)
        {
            if (save[i])
            {
                // Passes save as false so restoring from the save does not write it back again.
                this.Upgrade(i, false);
            }
        }

        this.UpdateSprites();
    }

    // Shows or hides a sprite
    private void hideSprite(GameObject obj, bool hide)
    {
        if (obj != null)
        {
            obj.renderer.enabled = !hide;
        }
    }

    /// <summary>
    /// Updates the sprites on the ship
    /// </summary>
    public void UpdateSprites()
    {
        for (int i = 0; i < this.upgraded.Length; i++)
        {
            // hideSprite skips null entries, so slots may be left empty.
            this.hideSprite(this.standard[i], this.upgraded[i]);
            this.hideSprite(this.upgrades[i], !this.upgraded[i]);
        }
    }

    /// <summary>
    /// Makes an upgrade
    /// </summary>
    /// <param name="upgrade">Upgrade.</param>
    /// <param name="save">If set to <c>true</c> then saves the upgrade.</param>
    public void Upgrade(int upgrade, bool save = true)
    {
        // Maps upgrade ids 0–6 to slots. Ids 2 and 5 each cover two slots. Other ids change no
        // slot but are still saved when save is true.
        switch (upgrade)
        {
            case 0:
                this.upgraded[2] = true;
                break;
            case 1:
                this.upgraded[5] = true;
                break;
            case 2:
                this.upgraded[7] = this.upgraded[8] = true;
                break;
            case 3:
                this.upgraded[4] = true;
                break;
            case 4:
                this.upgraded[6] = true;
                break;
            case 5:
                this.upgraded[0] = this.upgraded[1] = true;
                break;
            case 6:
                this.upgraded[3] = true;
                break;
        }

        if (save)
        {
            GameState.instance.SetUpgrade(upgrade);
        }
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    public void Update()
    {
        // Refreshing every frame shows upgrades made elsewhere without an explicit call.
        this.UpdateSprites();
    }
}
