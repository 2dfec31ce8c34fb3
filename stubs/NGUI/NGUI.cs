// Stand-in for the NGUI interface kit: UILabel and UIButton, with only what the game's scripts use.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text;
}

public class UIButton : MonoBehaviour
{
}
