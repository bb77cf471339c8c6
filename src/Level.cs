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

    private int _guideX = -1;

    private int _guideY = -1;

    private Node[] _guides;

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
        int num = _nodes.Length;
        if (num == 0) {
            return;
        }
        int[] array = new int[num];
        int[] array2 = new int[num];
        int num2 = array[0] = (int) _nodes[0].transform.position.x;
        int num3 = array2[0] = (int) _nodes[0].transform.position.y;
        int num4 = num2;
        int num5 = num3;
        for (int i = 1; i < num; i++) {
            array[i] = (int) _nodes[i].transform.position.x;
            array2[i] = (int) _nodes[i].transform.position.y;
            if (array[i] < num2) {
                num2 = array[i];
            }
            if (array2[i] < num3) {
                num3 = array2[i];
            }
            if (array[i] > num4) {
                num4 = array[i];
            }
            if (array2[i] > num5) {
                num5 = array2[i];
            }
        }
        _distX = 0 - num2;
        _distY = 0 - num3;
        _lengthX = num4 + _distX + 1;
        _lengthY = num5 + _distY + 1;
        _grid = new Node[_lengthX, _lengthY];
        for (int j = 0; j < num; j++) {
            _grid[array[j] + _distX, array2[j] + _distY] = _nodes[j];
        }
        _nodeControl = new NodeControl(_grid, _lengthX, _lengthY);
    }

    protected virtual void Start() {
        _nodeEmpty = ColorControl.Instance.NodeEmpty;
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
        float delay = _placedRoutes.Count > 0 ? tweenTime : 0f;
        Restart();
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
        for (int i = 0; i < _placedRoutes.Count; i--, i++) {
            _placedRoutes[i].Reset();
            Remove(_placedRoutes[i]);
        }
    }

    public void Remove(Routes routes) {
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
        _coloringID = LeanTween.color(node.gameObject, color, 0.1f).id;
    }

    private void RebuildNodes() {
        for (int i = 0; i < _placedRoutes.Count; i++) {
            Routes routes = _placedRoutes[i];
            Vector2 vector = routes.transform.position;
            int cenX = Mathf.RoundToInt(vector.x);
            int cenY = Mathf.RoundToInt(vector.y);
            int num = cenX + _distX;
            int num2 = cenY + _distY;
            for (int j = 0; j < routes.CacheNodes.Length; j++) {
                routes.CacheNodes[j].IsUsed = false;
                routes.CacheNodes[j].Sprite.color = _nodeEmpty;
            }
            Node[] nodeArray = _nodeControl.GetNodeArray(_nodeControl.GetEmptyNode(routes, num, num2));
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
        int num = posX + _distX;
        int num2 = posY + _distY;
        if (num == _guideX && num2 == _guideY) {
            return;
        }
        if (_guideX != -1 || _guideY != -1) {
            for (int i = 0; i < _guides.Length; i++) {
                _guides[i].Sprite.color = _nodeEmpty;
            }
        }
        if (_nodeControl.IsBound(num, num2) && _grid[num, num2] != null && !_grid[num, num2].IsUsed) {
            _guideX = num;
            _guideY = num2;
            Color nodeColor = routes.NodeColor;
            nodeColor.a = 0.5f;
            _guides = _nodeControl.GetNodeArray(_nodeControl.GetEmptyNode(routes, num, num2));
            for (int j = 0; j < _guides.Length; j++) {
                _guides[j].Sprite.color = nodeColor;
            }
        } else {
            _guideX = -1;
            _guideY = -1;
        }
    }

    public virtual void Place(Routes routes) {
        _guideX = -1;
        _guideY = -1;
        Vector2 vector = routes.transform.position;
        int num = Mathf.RoundToInt(vector.x);
        int num2 = Mathf.RoundToInt(vector.y);
        int num3 = num + _distX;
        int num4 = num2 + _distY;
        if (_nodeControl.IsBound(num3, num4) && _grid[num3, num4] != null && !_grid[num3, num4].IsUsed) {
            ApplyRoutes(routes, num3, num4);
            AudioController.Instance.PlayPlace();
        } else {
            routes.Reset();
        }
    }

    private void ApplyRoutes(Routes routes, int x, int y) {
        routes.Place(x - _distX, y - _distY);
        LevelControl.Instance.PlayEffectPlace(new Vector3(x - _distX, y - _distY));
        if (!_placedRoutes.Contains(routes)) {
            _placedRoutes.Add(routes);
        }
        List<List<Node>> emptyNode = _nodeControl.GetEmptyNode(routes, x, y);
        Node[] nodeArray = _nodeControl.GetNodeArray(emptyNode);
        routes.CacheNodes = nodeArray;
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
        while (i < nodes.Count) {
            FillNode(nodes[i], color);
            yield return new WaitForSeconds(0.05f);
            int num = i + 1;
            i = num;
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
