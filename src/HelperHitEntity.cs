/*
 * Marks hittable swarm entities by swapping a matcap texture and a border color on every material
 * of the child renderers under myMesh. On entering READY, it caches each renderer's material array
 * once and resets to the normal look. Subclasses supply hit handling and can switch to the danger
 * look.
 */
using UnityEngine;

public abstract class HelperHitEntity : RaycastCollisionReceiver
{
	public Texture LifeNormalTexture;

	public Texture LifeDangerTexture;

	protected Material[][] myMats;

	public EntityData Data;

	public Transform myMesh;

	private Transform _myT;

	public abstract void applyHit(float Damage, Vector3 ImpactPoint, bool IsPhysicalHit);

	public float LifeInDangerRatio = 0.3f;

	protected override void OnStateChange()
	{
		base.OnStateChange();
		if (base.State == SwarmItem.STATE.READY && this.myMesh != null)
		{
			// The cache is built only once, so later READY transitions reuse the same materials
			// instead of querying renderers again.
			if (this.myMats == null || this.myMats.Length == 0)
			{
				Renderer[] renderers = this.myMesh.GetComponentsInChildren<Renderer>();
				this.myMats = new Material[renderers.Length][];
				for (int i = 0; i < renderers.Length; i++)
				{
					this.myMats[i] = renderers[i].materials;
				}
			}
			this.setNormalMatcap();
		}
	}

	public void setNormalMatcap()
	{
		this.setMatcapTexture(this.LifeNormalTexture);
		this.setBorderColor(Color.black);
	}

	public void setDangerMatcap()
	{
		// The danger texture goes on and the border turns red.
		this.setMatcapTexture(this.LifeDangerTexture);
		this.setBorderColor(Color.red);
	}

	private void setMatcapTexture(Texture newTexture)
	{
		// If the texture is null, the textures stay as they are, while setBorderColor still
		// applies its color.
		if (this.myMats != null && newTexture != null)
		{
			for (int i = 0; i < this.myMats.Length; i++)
			{
				for (int j = 0; j < this.myMats[i].Length; j++)
				{
					if (this.myMats[i][j] != null)
					{
						this.myMats[i][j].SetTexture("_MatCap", newTexture);
					}
				}
			}
		}
	}

	private void setBorderColor(Color newColor)
	{
		if (this.myMats != null)
		{
			for (int i = 0; i < this.myMats.Length; i++)
			{
				for (int j = 0; j < this.myMats[i].Length; j++)
				{
					// As in setMatcapTexture, null material slots are skipped.
					if (this.myMats[i][j] != null)
					{
						this.myMats[i][j].SetColor("_Color", newColor);
					}
				}
			}
		}
	}

	public new Transform myT
	{
		get
		{
			// The transform is looked up once and cached, and the `new` modifier hides the
			// inherited myT.
			if (this._myT == null)
			{
				this._myT = base.gameObject.transform;
			}
			return this._myT;
		}
	}

	public virtual bool AiIsBoss()
	{
		return false;
	}

	public enum HitTypes
	{
		PlayerBullet,
		EnemyBullet,
		LaserBeam
	}
}
