using UnityEngine;

/// <summary>
/// Панель данного скрипта подстраивается под баннер из <see cref="ManagerGoogle"/>
/// </summary>
public class BannerPanelController : FenveFen.BannerListener
{
	/// <summary>
	/// Панель, за которую цепляется баннер.
	/// </summary>
	private RectTransform panel;
	/// <summary>
	/// Отступ от баннера до панели.
	/// </summary>
	protected float margin = 0.2f;

	/// <summary>
	/// Setting the margin re-lays out the panel at once.
	/// </summary>
	public float Margin{
		get { return margin; }
		set { 
			margin = value;
			UpdateBannerPanel ();
		}
	}

	void Awake()
	{
		panel = GetComponent<RectTransform> ();
	}

	/// <summary>
	/// Grows both sides by margin times the banner height and anchors the panel at the banner
	/// anchor. For example, 320x50 with 0.2 gives 330x60.
	/// </summary>
	protected override void BannerUpdated (Vector2 sz, Vector2 anchor)
	{
		if (ManagerGoogle.Instance != null && panel != null) {
			float delta_size = sz.y * margin;
			sz.x += delta_size;
			sz.y += delta_size;
			panel.sizeDelta = sz;
			panel.pivot = anchor;
			panel.anchorMax = anchor;
			panel.anchorMin = anchor;
			panel.anchoredPosition = GetPos (delta_size, anchor);
		}
	}

	Vector2 GetPos (float delta_size, Vector2 pivot)
	{
		delta_size *= 0.5f;
		return new Vector2 (GetAxisOffset (delta_size, pivot.x), GetAxisOffset (delta_size, pivot.y));
	}

	/// <summary>
	/// Shifts by half the growth away from the edge at pivot 0 or 1; a centre pivot gives 0, which
	/// keeps the banner centred in the panel.
	/// </summary>
	float GetAxisOffset (float offset, float pivot)
	{
		float result = 0;
		if (pivot == 0) {
			result -= offset;
		}
		if (pivot == 1) {
			result += offset;
		}
		return result;
	}
}
