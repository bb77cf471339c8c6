/*
 * Lets the player drag route pieces with the mouse or touch while a level is in play. A press over
 * an active Routes collider picks the piece up and frees its cells. Holding moves it and asks
 * Level for a placement preview, and release hands it to Level.Place.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InputControl : MonoBehaviour {
    private Camera _camera;
    private Routes _current;
    private bool _canDrag;
    private void Awake() {
        _camera = Camera.main;
    }

    private void OnEnable() {
        // Dragging is allowed only between the Start and Completed events.
        this.RegisterListener(EventID.Start, delegate {
            _canDrag = true;
        });
        this.RegisterListener(EventID.Completed, delegate {
            _canDrag = false;
        });
    }

    private void Update() {
        if (!_canDrag) {
            return;
        }
        if (Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject()) {
            Ray ray = _camera.ScreenPointToRay(Input.mousePosition);
            RaycastHit2D raycastHit2D = Physics2D.Raycast(ray.origin, ray.direction, 20f);
            if (raycastHit2D.collider && raycastHit2D.collider.GetComponent<Routes>()) {
                _current = raycastHit2D.collider.GetComponent<Routes>();
                if (!_current.IsActive) {
                    _current = null;
                } else {
                    _current.IncreaseLayer();
                    // A piece that was already placed has cached cells, and removing it frees them
                    // before it moves.
                    if (_current.CacheNodes.Length != 0) {
                        Level.Instance.Remove(_current);
                    }
                    AudioController.Instance.PlayReplace();
                }
            }
        }
        if (Input.GetMouseButton(0) && _current != null) {
            Vector3 vector = _camera.ScreenToWorldPoint(Input.mousePosition);
            // The piece is raised 0.75 units above the pointer, with z set to 0 for the 2D plane.
            vector.y += 0.75f;
            vector.z = 0f;
            _current.transform.position = vector;
            Level.Instance.Guide(_current);
        }
        if (Input.GetMouseButtonUp(0) && _current != null) {
            Level.Instance.Place(_current);
            _current = null;
        }
    }
}
