/*
 * A menu that adds no behavior to BaseMenu's Show and Hide.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using UnityEngine.UI;

public class LoaderOverlay : BaseMenu 
{
}
