/*
 * Holds the particle component that TicketRewardImages attaches to one ticket image.
 */
using UnityEngine;
using UnityEngine.UI;

public class TicketImage : MonoBehaviour
{
  internal MoveParticlesComp particles;
}
