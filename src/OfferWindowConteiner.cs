/*
 * A MonoBehaviour that holds inspector-assigned references to the offer window's text, sprite and
 * timer objects, plus read-only layout constants: character sizes, scale factors relative to the
 * fitting box, and anchor points given as x,y fractions of that box. OfferWindowElements.FitToBox
 * reads the references and constants to fill the texts and place the pieces. None of these values
 * change at runtime, so layout tweaks for this window are made by editing these getters.
 */
using UnityEngine;

public class OfferWindowConteiner : MonoBehaviour
{
	public GameObject redLabel;
	public TextMeshWrapper redLabelText;

	public GameObject header;
	public TextMeshWrapper headerText;

	public TextMeshWrapper title;
	public GameObject titleParent;
	public TextMeshWrapper Description;

	public tk2dSprite timerOrnamentLeft;
	public tk2dSprite timerOrnamentRight;

	public GameObject timerObj;
	public TextMeshWrapper timerText;

	public tk2dSprite belowTimerOrnament;
	public TextMeshWrapper description; 

	public tk2dSprite line;
	public TextMeshWrapper bottomText;

	public TextMeshWrapper currencyText;

	/// <summary>
	/// Replaced on each OfferWindowElements.FitToBox call: the previous timer's GameObject is
	/// destroyed and a new one is created under this transform.
	/// </summary>
	public TimerComponent timer;


	public float charSizeTitle{
		get{
			return 4.95f;
		}
	}

	public float charSizeDescription{
		get{
			return 2.2f;
		}
	}
	
	public float charSizeDescriptionSec{
		get{
			return 2.2f;
		}
	}
	public float charSizeSomeText{
		get{
			return 2.2f;
		}
	}
	public float charSizeHeader{
		get{
			return 5.04f;
		}
	}

	public float charSizeRedLabel {
		get{
			return 2.61f;
		}
	}
	
	public float charSizeCurency{
		get{
			return 2.61f;
		}
	}
	/// <summary>
	/// Each anchor point passes a 3:4 entry and a 9:16 entry to ConvertHelper.LerpBetween; x 0.5 is
	/// the horizontal middle and y is a fraction of the box height, here the same for both ratios.
	/// </summary>
	public Vector3 HeaderPosition 
	{
		get{
			return ConvertHelper.LerpBetween(new Vector3(0.5f,0.995f),new Vector3(0.5f,0.995f),ConvertHelper.AspectRatio.ar3_4,ConvertHelper.AspectRatio.ar9_16);
		}
	}
	public Vector3 titlePosition 
	{
		get{
			return ConvertHelper.LerpBetween(new Vector3(0.5f,0.89f),new Vector3(0.5f,0.9f),ConvertHelper.AspectRatio.ar3_4,ConvertHelper.AspectRatio.ar9_16);
		}
	}
	
	public Vector3 descriptionPosition 
	{
		get{
			return ConvertHelper.LerpBetween(new Vector3(0.5f,0.854f),new Vector3(0.5f,0.854f),ConvertHelper.AspectRatio.ar3_4,ConvertHelper.AspectRatio.ar9_16);
		}
	}
	public Vector3 timerPosition
	{
		get{
			return ConvertHelper.LerpBetween(new Vector3(0.5f,0.69f),new Vector3(0.5f,0.718f),ConvertHelper.AspectRatio.ar3_4,ConvertHelper.AspectRatio.ar9_16);
		}
	}


	public Vector3 linePosition 
	{
		get{
			 
			return ConvertHelper.LerpBetween(new Vector3(0.5f,0.29f),new Vector3(0.5f,0.274f),ConvertHelper.AspectRatio.ar3_4,ConvertHelper.AspectRatio.ar9_16);
		}
	}
	
	public Vector3 descriptionSecPosition 
	{
		get{
			return ConvertHelper.LerpBetween(new Vector3(0.5f,0.254f),new Vector3(0.5f,0.245f),ConvertHelper.AspectRatio.ar3_4,ConvertHelper.AspectRatio.ar9_16);
		}
	}
	public Vector3 lineBottomPosition 
	{
		get{
			return ConvertHelper.LerpBetween(new Vector3(0.5f,0.126f),new Vector3(0.5f,0.126f),ConvertHelper.AspectRatio.ar3_4,ConvertHelper.AspectRatio.ar9_16);
		}
	}
	public Vector3 lastTextPosition 
	{
		get{
			return ConvertHelper.LerpBetween(new Vector3(0.5f,0.09f),new Vector3(0.5f,0.09f),ConvertHelper.AspectRatio.ar3_4,ConvertHelper.AspectRatio.ar9_16);
		}
	}

	/// <summary>
	/// Fraction of the box width that AdjustSizePerserveAspect gives the bottom line sprite along
	/// the X axis.
	/// </summary>
	public float lineBottomSize{
		get{
			return 0.94f;
		}
	}
	
	public float ornamentSize{
		get{
			return 0.23f;
		}
	}
	public float ornamentBottomSize{
		get{
			return 0.35f;
		}
	}
	
	public float headerSize{
		get{
			return 1.04f;
		}
	}

	
	/// <summary>
	/// FitToBox reads only the x component, as the timer frame's width fraction of the box, chosen
	/// between 0.25 and 0.2045 by aspect ratio.
	/// </summary>
	public Vector3 timerSize{
		get{
			return new Vector3(ConvertHelper.LerpBetween(0.25f,0.2045f,ConvertHelper.AspectRatio.ar3_4,ConvertHelper.AspectRatio.ar9_16),0.075f,0.2f);
		}
	}
}
