/*
 * Sprite progress bar: value is clamped to 0..1 and scales the bar's width, so 0.25 gives a
 * quarter-width fill. sortingOrder draws the bar one layer above its background.
 */
using UnityEngine;

public class Bar : MonoBehaviour
{
	[SerializeField] private Transform bar;
	[SerializeField] private Transform background;

	private float _value;
	private int _sortingOrder;
	
	public float value
	{
		get
		{
			return _value;
		}
		set
		{
			if (value < 0)
			{
				value = 0;
			}
			else if (value > 1)
			{
				value = 1;
			}
			_value = value;
			bar.transform.localScale = new Vector3(value, 1);
		}
	}

	public int sortingOrder
	{
		get
		{
			return _sortingOrder;
		}
		set
		{
			_sortingOrder = value;
			bar.GetComponent<SpriteRenderer>().sortingOrder = value + 1;
			background.GetComponent<SpriteRenderer>().sortingOrder = value;
		}
	}
}
