// Stands in for UnityEngine.EventSystems: the pointer and drag handler interfaces and the pointer event data handed to them.
namespace UnityEngine.EventSystems
{
	public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
	public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }

	/// <summary>The pointer event handed to the handlers (the code reads none of its members).</summary>
	public class PointerEventData { }
}
