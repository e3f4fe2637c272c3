/*
 * Campaign stage entry: adds a clear label, three star sprites and enemy and boss previews to the
 * stage item, and changes the background scene when the entry is checked while the campaign panel
 * shows.
 */
using UnityEngine;

public class UIItem_CampaignStage : UIItem_Stage
{
    public void setStatus(bool Enabled, bool Clear, bool MoneyStar, bool LifeStar, bool EnemyStar)
    {
        // Applies the base enable or lock logic first, then the stage results.
        setStatus(Enabled);

        PanelUI<UICampaign>.UI.Log(this, "Setting campaign stage status");
        ClearLabel.gameObject.SetActiveRecursively(Clear);

        // Star slots are ordered enemy, money, life.
        StarSprites[0].color = EnemyStar ? StarAquired : StarPending;
        StarSprites[1].color = MoneyStar ? StarAquired : StarPending;
        StarSprites[2].color = LifeStar ? StarAquired : StarPending;
    }

    public override void UpdateUI()
    {
        base.UpdateUI();

        PanelUI<UICampaign>.UI.Log("Setting active enemies status");

        // Shows sprites up to EnemyIndex inclusive, so EnemyIndex 2 shows sprites 0, 1 and 2.
        for (int i = 0; i < EnemySprites.Length; i++)
            EnemySprites[i].gameObject.SetActiveRecursively(i <= EnemyIndex);

        PanelUI<UICampaign>.UI.Log("Setting active boss status");

        if(BossName == string.Empty)
            BossSprite.gameObject.SetActiveRecursively(false);
        else
            BossSprite.spriteId = BossSprite.GetSpriteIdByName(BossName);
    }

    public tk2dTextMesh ClearLabel;
    public tk2dSprite[] StarSprites, EnemySprites;
    public tk2dSprite BossSprite;

    public Color StarPending, StarAquired;

    public int EnemyIndex;
    public string BossName;
    public int WorldIndex;

    public override void checkStateChanged(tk2dUIToggleButton button) {
        base.checkStateChanged(button);

        if (PanelUI<UICampaign>.IsShowing && button.IsOn)
            PanelData<DataStage>.i.setBackgroundScene(WorldIndex * 10 + StageIndex);
    }

    protected override bool canPlaySound() {
        // Keeps the click silent unless the campaign panel is showing.
        return SelfUI.IsOn && PanelUI<UICampaign>.IsShowing;
    }

    public override void PlayPressed()
    {
        PanelUI<UICampaign>.UI.Log(this, string.Format("Playing campaign world [{0}] stage [{1}]", WorldIndex, StageIndex));
        PanelUI<UICampaign>.UI.StartStage(WorldIndex, StageIndex);
    }
}
