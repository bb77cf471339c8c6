/*
 * Runs a puzzle board of grid nodes and the route pieces placed on it. OnEnable maps node world
 * positions into a 2D grid array. Guide previews where a dragged piece would land, Place commits
 * the piece or resets it, and Remove frees its cells and rebuilds the rest. _placedRoutes is the
 * state that Remove, Restart and RebuildNodes share. The level is complete when every node is
 * used, which posts EventID.Completed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Level : ManualSingleton<Level> {
    [SerializeField]
    private Vector3 _camPos = new Vector3(0f, 1f, -10f);

    [SerializeField]
    private float _rectView = 6f;

    [SerializeField]
    private Node[] _nodes;

    [SerializeField]
    private Node[,] _grid;

    [SerializeField]
    protected Routes[] _routes;

    /// <summary>
    /// Three values passed to LevelControl.StarCountdown when the level starts.
    /// </summary>
    [SerializeField]
    private int[] _timeCount = new int[3]
    {
        3,
        3,
        3
    };

    private int _coloringID;

    private int _distX;

    private int _distY;

    private int _lengthX;

    private int _lengthY;

    private NodeControl _nodeControl;

    private Color _nodeEmpty;

    /// <summary>
    /// Grid cell of the current preview, or -1 when none is shown.
    /// </summary>
    private int _guideX = -1;

    private int _guideY = -1;

    private Node[] _guides;

    /// <summary>
    /// Pieces on the board in placement order; RebuildNodes replays them in this order.
    /// </summary>
    private List<Routes> _placedRoutes = new List<Routes>();

    private void OnValidate() {
        _nodes = GetComponentsInChildren<Node>();
        _routes = GetComponentsInChildren<Routes>();
        CameraControl cameraControl = Object.FindObjectOfType<CameraControl>();
        if (cameraControl != null) {
            cameraControl.SetPotition(_camPos);
            cameraControl.SetView(_rectView);
        }
    }

    private void OnEnable() {
        int count = _nodes.Length;
        if (count == 0) {
            return;
        }
        int[] nodeX = new int[count];
        int[] nodeY = new int[count];
        // Positions are truncated to int, so nodes are expected at whole-unit coordinates.
        int minX = nodeX[0] = (int) _nodes[0].transform.position.x;
        int minY = nodeY[0] = (int) _nodes[0].transform.position.y;
        int maxX = minX;
        int maxY = minY;
        for (int i = 1; i < count; i++) {
            nodeX[i] = (int) _nodes[i].transform.position.x;
            nodeY[i] = (int) _nodes[i].transform.position.y;
            if (nodeX[i] < minX) {
                minX = nodeX[i];
            }
            if (nodeY[i] < minY) {
                minY = nodeY[i];
            }
            if (nodeX[i] > maxX) {
                maxX = nodeX[i];
            }
            if (nodeY[i] > maxY) {
                maxY = nodeY[i];
            }
        }
        // The offsets shift the smallest coordinate to index 0. Nodes at x from -2 to 1 give
        // _distX 2 and _lengthX 4, and the node at x -2 lands in column 0.
        _distX = -minX;
        _distY = -minY;
        _lengthX = maxX + _distX + 1;
        _lengthY = maxY + _distY + 1;
        _grid = new Node[_lengthX, _lengthY];
        for (int j = 0; j < count; j++) {
            _grid[nodeX[j] + _distX, nodeY[j] + _distY] = _nodes[j];
        }
        _nodeControl = new NodeControl(_grid, _lengthX, _lengthY);
    }

    protected virtual void Start() {
        _nodeEmpty = ColorControl.Instance.NodeEmpty;
        // Routes are colored one color per route, by index.
        Color[] colors = ColorControl.Instance.GetColors(_routes.Length);
        for (int i = 0; i < _routes.Length; i++) {
            _routes[i].NodeColor = colors[i];
        }
        CameraControl.Instance.SetPotition(_camPos);
        CameraControl.Instance.SetView(_rectView);
        StarCountdown();
    }

    public virtual void StarCountdown() {
        LevelControl.Instance.StarCountdown(_timeCount[0], _timeCount[1], _timeCount[2]);
    }

    public void Hint(int hintTime) {
        float tweenTime = 0.3f;
        // When pieces are already placed, the moves wait one tween time after Restart clears the
        // board.
        float delay = _placedRoutes.Count > 0 ? tweenTime : 0f;
        Restart();
        // Clamped, so a hint count above the route count places every route.
        if (hintTime > _routes.Length) {
            hintTime = _routes.Length;
        }
        for (int i = 0; i < hintTime; i++) {
            int index = i;
            LeanTween.move(_routes[i].gameObject, _routes[i].HintPos, tweenTime).setDelay(delay).setOnComplete((System.Action)delegate {
                delay += tweenTime;
                Place(_routes[index]);
            });
        }
    }

    public void Restart() {
        // Remove drops the first entry on each pass, so the loop ends when the list is empty.
        while (_placedRoutes.Count > 0) {
            _placedRoutes[0].Reset();
            Remove(_placedRoutes[0]);
        }
    }

    public void Remove(Routes routes) {
        // Pending fill coroutines and the last color tween would otherwise repaint the freed
        // cells.
        StopAllCoroutines();
        LeanTween.cancel(_coloringID);
        for (int i = 0; i < routes.CacheNodes.Length; i++) {
            routes.CacheNodes[i].IsUsed = false;
            routes.CacheNodes[i].Sprite.color = _nodeEmpty;
        }
        _placedRoutes.Remove(routes);
        RebuildNodes();
    }

    private void FillNode(Node node, Color color) {
        // Only the latest tween id is kept, and Remove cancels that one.
        _coloringID = LeanTween.color(node.gameObject, color, 0.1f).id;
    }

    private void RebuildNodes() {
        for (int i = 0; i < _placedRoutes.Count; i++) {
            Routes routes = _placedRoutes[i];
            // Each remaining piece clears its old cells, then asks NodeControl for cells again
            // from its current position and paints them in its color. Placement order decides
            // which piece claims cells first.
            Vector2 vector = routes.transform.position;
            int cenX = Mathf.RoundToInt(vector.x);
            int cenY = Mathf.RoundToInt(vector.y);
            int gridX = cenX + _distX;
            int gridY = cenY + _distY;
            for (int j = 0; j < routes.CacheNodes.Length; j++) {
                routes.CacheNodes[j].IsUsed = false;
                routes.CacheNodes[j].Sprite.color = _nodeEmpty;
            }
            Node[] nodeArray = _nodeControl.GetNodeArray(_nodeControl.GetEmptyNode(routes, gridX, gridY));
            for (int k = 0; k < nodeArray.Length; k++) {
                nodeArray[k].IsUsed = true;
                nodeArray[k].Sprite.color = routes.NodeColor;
            }
            routes.CacheNodes = nodeArray;
            if (IsLevelCompleted()) {
                this.PostEvent(EventID.Completed);
            }
        }
    }

    public virtual void Guide(Routes routes) {
        Vector2 vector = routes.transform.position;
        int posX = Mathf.RoundToInt(vector.x);
        int posY = Mathf.RoundToInt(vector.y);
        Guide(routes, posX, posY);
    }

    protected void Guide(Routes routes, int posX, int posY) {
        int gridX = posX + _distX;
        int gridY = posY + _distY;
        // The pointer is still over the same cell, so the current preview is kept.
        if (gridX == _guideX && gridY == _guideY) {
            return;
        }
        if (_guideX != -1 || _guideY != -1) {
            for (int i = 0; i < _guides.Length; i++) {
                _guides[i].Sprite.color = _nodeEmpty;
            }
        }
        // A preview is drawn only when the pivot cell exists and is free; otherwise the guide is
        // cleared.
        if (_nodeControl.IsBound(gridX, gridY) && _grid[gridX, gridY] != null && !_grid[gridX, gridY].IsUsed) {
            _guideX = gridX;
            _guideY = gridY;
            Color nodeColor = routes.NodeColor;
            // Half alpha sets the preview apart from placed cells.
            nodeColor.a = 0.5f;
            _guides = _nodeControl.GetNodeArray(_nodeControl.GetEmptyNode(routes, gridX, gridY));
            for (int j = 0; j < _guides.Length; j++) {
                _guides[j].Sprite.color = nodeColor;
            }
        } else {
            _guideX = -1;
            _guideY = -1;
        }
    }

    public virtual void Place(Routes routes) {
        // Cleared so the next drag redraws its preview even over the same cell.
        _guideX = -1;
        _guideY = -1;
        Vector2 vector = routes.transform.position;
        int posX = Mathf.RoundToInt(vector.x);
        int posY = Mathf.RoundToInt(vector.y);
        int gridX = posX + _distX;
        int gridY = posY + _distY;
        // This is the same test as in Guide; a failed drop sends the piece back with Reset.
        if (_nodeControl.IsBound(gridX, gridY) && _grid[gridX, gridY] != null && !_grid[gridX, gridY].IsUsed) {
            ApplyRoutes(routes, gridX, gridY);
            AudioController.Instance.PlayPlace();
        } else {
            routes.Reset();
        }
    }

    private void ApplyRoutes(Routes routes, int x, int y) {
        // Grid indices are turned back into world coordinates for the piece and the effect.
        routes.Place(x - _distX, y - _distY);
        LevelControl.Instance.PlayEffectPlace(new Vector3(x - _distX, y - _distY));
        if (!_placedRoutes.Contains(routes)) {
            _placedRoutes.Add(routes);
        }
        List<List<Node>> emptyNode = _nodeControl.GetEmptyNode(routes, x, y);
        Node[] nodeArray = _nodeControl.GetNodeArray(emptyNode);
        routes.CacheNodes = nodeArray;
        // Cells are marked used at once, so completion is checked now even though their color
        // fills in over time.
        for (int i = 0; i < nodeArray.Length; i++) {
            nodeArray[i].IsUsed = true;
        }
        for (int j = 0; j < emptyNode.Count; j++) {
            StartCoroutine(FillNodeRoutine(emptyNode[j], routes.NodeColor));
        }
        if (IsLevelCompleted()) {
            this.PostEvent(EventID.Completed);
        }
    }

    private IEnumerator FillNodeRoutine(List<Node> nodes, Color color) {
        int i = 0;
        // Each list fills one node every 0.05 seconds, and the lists run side by side.
        while (i < nodes.Count) {
            FillNode(nodes[i], color);
            yield return new WaitForSeconds(0.05f);
            i++;
        }
    }

    public bool IsLevelCompleted() {
        for (int i = 0; i < _nodes.Length; i++) {
            if (!_nodes[i].IsUsed) {
                return false;
            }
        }
        return true;
    }
}
