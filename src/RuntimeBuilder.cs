/*
 * Runs a guided build of the buildings in Builder.Buildings, with inventory buttons created on the
 * first start and reused afterwards. StartBuilding() or StartPolygon() resets the totals, and
 * after a delay PrepareToStart instantiates the first building hidden and fades in its label.
 * StartBuilding(int) then reveals it, and each part click goes through OnClick to
 * BuildingSetupOptions, which either hands over to _nextBuilding or ends the run through
 * FinishBuilding and Finish. Scores and times add up per building for the finish panel and
 * GenerateQRCode. Polygon mode builds under PolygonPlacement and shows no child locks and no
 * finish score.
 */
using EasyAR;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Transform))]
public class RuntimeBuilder : MonoBehaviour
{
    #region Variables

    /// <summary>
    /// In normal mode, parts can be placed only while this object is active.
    /// </summary>
    [HideInInspector]
    public GameObject Placement = null;

    [HideInInspector]
    public GameObject PolygonPlacement = null;

    [HideInInspector]
    public RectTransform StartGameRect = null;

    [HideInInspector]
    public Builder Builder = null;

    /// <summary>
    /// Index into Builder.Buildings of the building each run begins with.
    /// </summary>
    [HideInInspector]
    public int BuildingIndex = 0;

    [HideInInspector]
    public InventoryManager InventoryManager = null;

    [HideInInspector]
    public ScoreManager ScoreManager = null;

    [HideInInspector]
    public RectTransform FinishRect = null;

    [HideInInspector]
    public RectTransform FinishRectPolygon = null;

    [HideInInspector]
    public ScoreSource FinishScore = null;

    [HideInInspector]
    public FadingRect FadingRect = null;

    [HideInInspector]
    public float FadingDuration = 0f;

    [HideInInspector]
    public float FadingPause = 0f;

    [HideInInspector]
    public RectTransform ScorePreview = null;

    [HideInInspector]
    public ScoreSource ScorePreviewStars = null;

    [HideInInspector]
    public RectTransform LabelPreview = null;

    /// <summary>
    /// Building whose second-level buttons are open, or -1 when none are.
    /// </summary>
    private int _pointer = -1;

    [HideInInspector]
    public Image QRCodeOutput = null;

    [HideInInspector]
    public Text Username = null;

    [HideInInspector]
    public Text Userphone = null;

    /// <summary>
    /// Per-building UI created once on the first start, indexed like Builder.Buildings and, in the
    /// jagged arrays, like each building's Childs.
    /// </summary>
    private Button[] _buttons1;

    private Button[][] _buttons2;

    private RectTransform[] _locks;

    private RectTransform[][] _locksChilds;

    private ScoreTarget[] _scores;

    /// <summary>
    /// Parent of building instances in normal mode, and temporary holder of elements handed from
    /// one building to the next.
    /// </summary>
    [HideInInspector]
    public Transform Parent = null;

    /// <summary>
    /// Optional effect spawned where a finished building stood; each copy is destroyed after 1.75
    /// seconds.
    /// </summary>
    [HideInInspector]
    public GameObject DestroyFX = null;
    #endregion
    #region Variables
    /// <summary>
    /// Live instances per building index, filled in PrepareToStart; an entry stays null until that
    /// building is prepared.
    /// </summary>
    private Builder.Building[] _building;

    /// <summary>
    /// Building that follows the current one, or -1 when the current one ends the run.
    /// </summary>
    private int _nextBuilding = -1;

    /// <summary>
    /// Building being played, or -1 once FinishBuilding has run for it.
    /// </summary>
    private int _currentBuilding = -1;

    /// <summary>
    /// Children of the current building selected by the next building's RedirectElements; they are
    /// carried over so they stay visible after the switch.
    /// </summary>
    private List<GameObject> _redirectBuildings;

    /// <summary>
    /// Elements carried over from the previous building; placing a child flagged in
    /// DeactivateElements hides them.
    /// </summary>
    private List<GameObject> _redirectBuildingsCached;

    /// <summary>
    /// Sum of ScoreValue over the started buildings, used as the denominator of the finish
    /// percentage.
    /// </summary>
    private float _totalbuildingsScore = 0;

    private float _totalbuildingsTime = 0;

    private bool _state = false;

    private float _totalTime = 0f;

    private float _totalScore = 0f;

    /// <summary>
    /// Wall-clock seconds spent on the current building, reset in StartBuilding(int).
    /// </summary>
    private float _time = 0f;

    bool isStarted = false;

    bool isPolygon = false;

    /// <summary>
    /// Set by the first StartBuilding() or StartPolygon(); the button and lock arrays exist only
    /// after that, and Restart and UpdateBuilding rely on them.
    /// </summary>
    bool isInitialized = false;
    #endregion
    #region UIProperties
    public bool IsPolygonStarted { get { return isPolygon; } }

    public bool IsStarted { get { return isStarted; } }
    #endregion

    #region UIMethods
    private static string HumanizeTimeLapse(float sec)
    {
        TimeSpan time = TimeSpan.FromSeconds(sec);
        // TimeSpan.Hours is only the hour component, so whole days are dropped; 125 s gives
        // "02:05" and 3725 s gives "01:02:05".
        return time.Hours > 0 ? string.Format("{0:D2}:{1:D2}:{2:D2}", time.Hours, time.Minutes, time.Seconds)
                              : string.Format("{0:D2}:{1:D2}", time.Minutes, time.Seconds);
    }

    public void GenerateQRCode()
    {
        // Encodes the Username and Userphone texts, the total score and the humanized total time
        // as one text line, then wraps the texture in a sprite pivoted at its center.
        Texture2D qr = QuickResponseCode.WriteQRCode(Username.text + ", " + Userphone.text + ": " + _totalScore + ", " + HumanizeTimeLapse(_totalTime));
        QRCodeOutput.sprite = Sprite.Create(qr, new Rect(0f, 0f, qr.width, qr.height), Vector2.one * 0.5f);

        // Locks the finish menu's input fields collected in Start, so this method needs Start to
        // have run.
        for (int i = 0; i < _usermenuInputs.Length; i++)
        {
            _usermenuInputs[i].interactable = false;
        }
    }

    private InputField[] _usermenuInputs;
    #endregion

    #region Callbacks
    /// <summary>
    /// Runs as the callback of the final empty-label fade, so it waits for that fade's duration and
    /// pause. When those add up to more than zero, FinishBuilding, started alongside with the same
    /// delay, has already added the last building's score.
    /// </summary>
    private void Finish()
    {
        isStarted = false;

        if (!isPolygon)
            FinishRect.gameObject.SetActive(true);
        else
            StartGameRect.gameObject.SetActive(true);

        if (!isPolygon)
        {
            // Share of the reachable score; for example, 150 earned of 200 started gives 75.
            float normalizedScore = (_totalScore / _totalbuildingsScore) * 100f;
            FinishScore.Fill(normalizedScore, Mathf.RoundToInt(_totalScore), _totalTime);
        }
        for (int i = 0; i < _building.Length; i++)
            if (_building[i] != null)
                Destroy(_building[i].Prefab);
    }

    /// <summary>
    /// FadingRect stops its running fade when a new one starts, so a pending callback such as
    /// StartBuilding(int) is dropped if another fade begins first.
    /// </summary>
    private void StartFadingRect(string label, Action action)
    {
        FadingRect.SetFadingText(label);
        FadingRect.StartFading(FadingDuration, FadingPause, action);
    }

    private DateTime _startDateTime;

    private DateTime _finishDateTime;

    IEnumerator StartFadingRectDelayed(string label, Action action, float delay)
    {
        float elapsed = 0f;

        while (elapsed < delay)
        {
            elapsed += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        StartFadingRect(label, action);
    }

    #endregion

    #region Methods
    /// <summary>
    /// Called when a building's label fade ends; it adds the building's score and time to the
    /// totals and reveals its instance.
    /// </summary>
    private void StartBuilding(int building)
    {
        _currentBuilding = building;
        _startDateTime = DateTime.Now;
        _time = 0f;
        _totalbuildingsScore += _building[building].ScoreValue;
        _totalbuildingsTime += _building[building].ScoreTime;
        ScorePreviewStars.SetIdentityTo(_scores[building].ScoreSource.Identity);
        _buttons1[building].interactable = true;
        _building[building].Prefab.SetActive(true);

        // Elements handed over by the previous building become children of this one and move to
        // the cached list, and the list is then refilled for the next hand-over.
        for (int i = 0; i < _redirectBuildings.Count; i++)
            _redirectBuildings[i].transform.parent = _building[building].Prefab.transform;

        _redirectBuildingsCached.Clear();
        _redirectBuildingsCached.AddRange(_redirectBuildings);
        _redirectBuildings.Clear();

        // Child i is handed over when the next building's RedirectElements mask selects it.
        if (_nextBuilding != -1)
        {
            for (int i = 0; i < _building[building].Childs.Count; i++)
            {
                if (Builder.Buildings[_nextBuilding].GetMaskOption(Builder.Buildings[_nextBuilding].RedirectElements, i))
                    _redirectBuildings.Add(_building[building].Childs[i]);
            }
        }

        // Setting the initial button states can already start the hand-over or the finish if their
        // conditions hold from the outset.
        BuildingSetupOptions(building, false);
        _state = true;
    }

    /// <summary>
    /// Moving the carried elements under Parent first keeps them visible when FinishBuilding
    /// deactivates the old prefab after the same delay.
    /// </summary>
    IEnumerator PrepareToStartDelayed(int building, float delay)
    {
        for (int i = 0; i < _redirectBuildings.Count; i++)
            _redirectBuildings[i].transform.parent = Parent;

        float elapsed = 0f;

        while (elapsed < delay)
        {
            elapsed += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        PrepareToStart(building);
    }

    IEnumerator FinishBuildingDelayed(int building, float delay)
    {
        // Disables the building's button and closes its list if open, so nothing can be placed
        // during the delay.
        _buttons1[building].interactable = false;

        if (_pointer == building)
            InventoryManager.HideButtonsLevel2(building);

        float elapsed = 0f;

        while (elapsed < delay)
        {
            elapsed += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        FinishBuilding(building);
    }
    #endregion
    #region Building functionality

    /// <summary>
    /// Instantiates the building hidden, finds the building that follows it, then fades in its
    /// label before StartBuilding(int) runs.
    /// </summary>
    private void PrepareToStart(int building)
    {
        if (!isPolygon)
            isStarted = true;
        if (!isPolygon)
            _building[building] = Builder.Instantiate(building, Builder.Buildings[building].Prefab, Parent);
        else
            _building[building] = Builder.Instantiate(building, Builder.Buildings[building].Prefab, PolygonPlacement.transform);

        _building[building].Prefab.SetActive(false);
        _nextBuilding = -1;
        // The next building is the first later one whose HidingPackIndex minus one equals this
        // index, where 0 means none; for example, building 0 is followed by building 2 if building
        // 2 is the first with HidingPackIndex 1.
        for (int j = building + 1; j < Builder.Buildings.Count; j++)
        {
            if (Builder.Buildings[j].HidingPackIndex != 0 &&
            Builder.Buildings[j].HidingPackIndex - 1 == building)
            {
                _nextBuilding = j;
                break;
            }
        }
        StartFadingRect(_building[building].Label, () => StartBuilding(building));
    }

    private void FinishBuilding(int building)
    {
        int currentLength = 0;
        // A child counts as built when its object is active or it was placed, since placing other
        // children can hide it.
        for (int i = 0; i < _building[building].Childs.Count; i++)
            if (_building[building].Childs[i].activeSelf || _building[building].Actives[i])
                currentLength += 1;
        _finishDateTime = DateTime.Now;
        TimeSpan difference = _finishDateTime.Subtract(_startDateTime);
        _time += (float)difference.TotalSeconds;
        _totalTime += _time;
        // Score scales with the built share; ScoreValue 100 with 8 of 10 children built gives 80,
        // and the cast keeps the division floating-point.
        float score = (float)_building[building].ScoreValue / _building[building].Childs.Count * currentLength;
        float seconds = _building[building].ScoreTime;
        // Past ScoreTime, the score falls linearly to zero over another ScoreTime; score 100,
        // ScoreTime 60 and 75 s spent give a step of 1.667 and 75 points, or 75%.
        if (_time > seconds)
        {
            float step = score / seconds;
            float realscore = score - ((_time - seconds) * step);
            float realnormalizedScore = (realscore / score) * 100f;
            // Below 10%, the points are floored at 10% of ScoreValue while the percentage passed
            // on stays as computed; at 120 s that gives 10 points at 0%.
            if (realnormalizedScore < 10)
                realscore = _building[building].ScoreValue * 0.1f;
            // Any exception from ScoreManager.Fill is swallowed, and the rest of the finish still
            // runs.
            try
            {
                ScoreManager.Fill(_scores[building].ScoreSource.Identity, realnormalizedScore, Mathf.RoundToInt(realscore), _time, false);
            }
            catch { }
            _totalScore += Mathf.RoundToInt(realscore);
        }
        else
        {
            // Within time, the percentage is the built share; 8 of 10 gives 80.
            float normalizedScore = (100f / _building[building].Childs.Count) * currentLength;
            try
            {
                ScoreManager.Fill(_scores[building].ScoreSource.Identity, normalizedScore, Mathf.RoundToInt(score), _time, false);
            }
            catch { }
            _totalScore += Mathf.RoundToInt(score);
        }

        _buttons1[building].interactable = false;

        if (_pointer == building)
            InventoryManager.HideButtonsLevel2(building);

        if (DestroyFX)
            Destroy(Instantiate(DestroyFX, _building[building].Prefab.transform.position, Quaternion.identity), 1.75f);

        _building[building].Prefab.SetActive(false);
        _currentBuilding = -1;
    }

    /// <summary>
    /// Enables each child's button, then decides whether the building is done; finish forces the
    /// end of the last building even while buttons remain usable. Reaching the end clears _state,
    /// while an early return leaves it unchanged.
    /// </summary>
    private void BuildingSetupOptions(int building, bool finish)
    {
        for (int i = 0; i < _building[building].Childs.Count; i++)
        {
            bool constructed = true;
            // A child is buildable when every other child j that GetOption(i, j) marks is active;
            // a child needing 0 and 1 waits until both are shown, and placed children stay
            // disabled.
            for (int j = 0; j < _building[building].Childs.Count; j++)
                if (i != j && _building[building].GetOption(i, j) && !_building[building].Childs[j].activeSelf)
                {
                    constructed = false;
                    break;
                }
            _buttons2[building][i].interactable = constructed && !_building[building].Actives[i];
        }
        // With no next building, the run ends once no button is usable: the label is hidden, an
        // empty label fades before Finish, and this building finishes after its own
        // HidingPackDelay.
        if (_nextBuilding == -1)
        {
            if (!finish)
            {
                for (int i = 0; i < _building[building].Childs.Count; i++)
                    if (_buttons2[building][i].interactable)
                        return;
            }
            LabelPreview.gameObject.SetActive(false);
            StartCoroutine(StartFadingRectDelayed(string.Empty, Finish, Builder.Buildings[building].HidingPackDelay));
            StartCoroutine(FinishBuildingDelayed(building, Builder.Buildings[building].HidingPackDelay));
        }
        else
        {
            // With a next building, the hand-over waits until every child marked by the next
            // building's GetOption is active, then starts the next building and finishes this one,
            // both after the next building's delay.
            for (int j = 0; j < _building[building].Childs.Count; j++)
                if (Builder.Buildings[_nextBuilding].GetOption(j) && !_building[building].Childs[j].activeSelf)
                    return;
            ScorePreview.gameObject.SetActive(true);
            StartCoroutine(PrepareToStartDelayed(_nextBuilding, Builder.Buildings[_nextBuilding].HidingPackDelay));
            StartCoroutine(FinishBuildingDelayed(building, Builder.Buildings[_nextBuilding].HidingPackDelay));
        }
        
        _state = false;
    }

    private void OnClick(int building, int child)
    {
        // In normal mode, clicks are ignored while Placement is inactive; polygon mode has no such
        // check.
        if (!isPolygon && !Placement.activeSelf) return;
        _building[building].Actives[child] = true;
        _building[building].Childs[child].SetActive(true);
        // Placing a child hides the children selected by its HidingSelfElements mask.
        for (int j = 0; j < _building[building].Childs.Count; j++)
            if (_building[building].GetMaskOption(_building[building].HidingSelfElements[child], j))
                _building[building].Childs[j].SetActive(false);
        if (_building[building].DeactivateElements[child])
        {
            for (int i = 0; i < _redirectBuildingsCached.Count; i++)
                _redirectBuildingsCached[i].SetActive(false);
        }
        // Placing the last child of the last building counts as finishing, even if other buttons
        // remain usable.
        BuildingSetupOptions(building, _nextBuilding == -1 && child == _buttons2[building].Length - 1);
    }

    /// <summary>
    /// Clicking the open building's button closes its list; any other index opens that list, and
    /// InventoryManager closes the previous one.
    /// </summary>
    private void OnPointerClick(int index)
    {
        if (_pointer == index)
        {
            InventoryManager.HideButtonsLevel2(index);
            _pointer = -1;
        }
        else
        {
            InventoryManager.ShowButtonsLevel2(index);
            InventoryManager.UpdateInventoryLayout();
            _pointer = index;
        }
    }

    /// <summary>
    /// Shows the lock overlay on a building's button while Builder reports the building locked;
    /// needs the buttons created by a first start.
    /// </summary>
    public void UpdateBuilding(int building)
    {
        _locks[building].gameObject.SetActive(!Builder.Buildings[building].IsUnlocked);
    }
    public void UpdateBuilding(int building, int child)
    {
        _locksChilds[building][child].gameObject.SetActive(!Builder.Buildings[building].IsChildsUnlocked[child]);
    }

    /// <summary>
    /// Resets totals and scores in the current mode, relocks every child not active by default, and
    /// restarts from BuildingIndex; needs a prior StartBuilding() or StartPolygon() for the lock
    /// arrays.
    /// </summary>
    public void Restart()
    {
        StopAllCoroutines();
        _state = false;
        _totalbuildingsScore = 0f;
        _totalbuildingsTime = 0f;
        _totalTime = 0f;
        _totalScore = 0f;
        _time = 0f;
        QRCodeOutput.sprite = null;
        ScoreManager.Reset();
        ScorePreview.gameObject.SetActive(false);
        LabelPreview.gameObject.SetActive(true);
        
        _building = new Builder.Building[Builder.Buildings.Count];
        for (int i = 0; i < _locks.Length; i++)
            for (int j = 0; j < _locksChilds[i].Length; j++)
                if (!Builder.Buildings[i].Actives[j])
                {
                    Builder.Buildings[i].IsChildsUnlocked[j] = false;
                    _locksChilds[i][j].gameObject.SetActive(true);
                }
        
        StartCoroutine(PrepareToStartDelayed(BuildingIndex, Builder.Buildings[BuildingIndex].HidingPackDelay));
    }

    /// <summary>
    /// Starts a normal run: resets totals, hides the polygon area, builds the inventory on the
    /// first call and shows child locks according to Builder's defaults.
    /// </summary>
    public void StartBuilding()
    {
        StopAllCoroutines();
        _totalbuildingsScore = 0f;
        _totalbuildingsTime = 0f;
        _totalTime = 0f;
        _totalScore = 0f;
        _time = 0f;
        ScoreManager.Reset();
        LabelPreview.gameObject.SetActive(true);
        PolygonPlacement.SetActive(false);
        isPolygon = false;
        isStarted = true;
        ScorePreview.GetComponent<CanvasGroup>().alpha = 1f;
        ScorePreview.gameObject.SetActive(false);
        
        // Buttons are created once and reused by later runs, which only refresh the locks and
        // disable the first-level buttons.
        if (!isInitialized)
        {
            isInitialized = true;

            _buttons1 = new Button[Builder.Buildings.Count];
            _locks = new RectTransform[Builder.Buildings.Count];
            _buttons2 = new Button[Builder.Buildings.Count][];
            _locksChilds = new RectTransform[Builder.Buildings.Count][];
            _scores = new ScoreTarget[Builder.Buildings.Count];
            _building = new Builder.Building[Builder.Buildings.Count];
            _redirectBuildings = new List<GameObject>();
            _redirectBuildingsCached = new List<GameObject>();
            for (int i = 0; i != Builder.Buildings.Count; i++)
            {
                // Copies of the loop indices are captured because lambdas share the for variable,
                // which would hold its final value by the time a button is clicked.
                int building = i;
                // Buttons take child positions one past their index; building 0 goes to position
                // 1.
                _buttons1[i] = InventoryManager.AddButtonLevel1(i + 1);
                _buttons1[i].onClick.AddListener(() => OnPointerClick(building));
                _buttons1[i].GetComponent<PrefabIconTarget>().IconTarget.sprite = Builder.Buildings[i].Prefab.GetComponent<PrefabIcon>().Icon;

                _scores[i] = _buttons1[i].GetComponent<ScoreTarget>();
                _scores[i].ScoreSource.SetIdentityTo("Building: " + i);

                _locks[i] = _buttons1[i].GetComponent<LockTarget>().GetLockTarget();
                _buttons2[i] = new Button[Builder.Buildings[i].Childs.Count];
                _locksChilds[i] = new RectTransform[Builder.Buildings[i].Childs.Count];
                for (int j = 0; j != Builder.Buildings[i].Childs.Count; j++)
                {
                    int child = j;
                    _buttons2[i][j] = InventoryManager.AddButtonLevel2(j + 1, i);
                    _buttons2[i][j].GetComponent<TextureTarget>().SetTexture(Builder.Buildings[i].SharedTextures[j]);
                    _buttons2[i][j].onClick.AddListener(() => OnClick(building, child));

                    _locksChilds[i][j] = _buttons2[i][j].GetComponent<LockTarget>().GetLockTarget();

                    // Children active by Builder's default start unlocked, and the rest show a
                    // lock.
                    if (Builder.Buildings[i].Actives[j])
                        _locksChilds[i][j].gameObject.SetActive(false);
                    else
                        _locksChilds[i][j].gameObject.SetActive(true);

                }
                _buttons1[i].interactable = false;
            }
        }
        else
        {
            for (int i = 0; i != Builder.Buildings.Count; i++)
            {
                for (int j = 0; j != Builder.Buildings[i].Childs.Count; j++)
                {
                    if (Builder.Buildings[i].Actives[j])
                        _locksChilds[i][j].gameObject.SetActive(false);
                    else
                        _locksChilds[i][j].gameObject.SetActive(true);
                }
                _buttons1[i].interactable = false;
            }
        }

        InventoryManager.UpdateInventoryLayout();

        StartCoroutine(PrepareToStartDelayed(BuildingIndex, Builder.Buildings[BuildingIndex].HidingPackDelay));
    }

    /// <summary>
    /// Same as the normal start, except the polygon area is shown, isStarted stays false, the score
    /// preview is transparent and no child lock is shown.
    /// </summary>
    public void StartPolygon()
    {
        StopAllCoroutines();
        _totalbuildingsScore = 0f;
        _totalbuildingsTime = 0f;
        _totalTime = 0f;
        _totalScore = 0f;
        _time = 0f;
        ScoreManager.Reset();
        LabelPreview.gameObject.SetActive(true);
        PolygonPlacement.SetActive(true);
        isStarted = false;
        isPolygon = true;
        ScorePreview.gameObject.SetActive(false);
        ScorePreview.GetComponent<CanvasGroup>().alpha = 0f;

        if (!isInitialized)
        {
            isInitialized = true;

            _buttons1 = new Button[Builder.Buildings.Count];
            _locks = new RectTransform[Builder.Buildings.Count];
            _buttons2 = new Button[Builder.Buildings.Count][];
            _locksChilds = new RectTransform[Builder.Buildings.Count][];
            _scores = new ScoreTarget[Builder.Buildings.Count];
            _building = new Builder.Building[Builder.Buildings.Count];
            _redirectBuildings = new List<GameObject>();
            _redirectBuildingsCached = new List<GameObject>();
            for (int i = 0; i != Builder.Buildings.Count; i++)
            {
                int building = i;
                _buttons1[i] = InventoryManager.AddButtonLevel1(i + 1);
                _buttons1[i].onClick.AddListener(() => OnPointerClick(building));
                _buttons1[i].GetComponent<PrefabIconTarget>().IconTarget.sprite = Builder.Buildings[i].Prefab.GetComponent<PrefabIcon>().Icon;

                _scores[i] = _buttons1[i].GetComponent<ScoreTarget>();
                _scores[i].ScoreSource.SetIdentityTo("Building: " + i);

                _locks[i] = _buttons1[i].GetComponent<LockTarget>().GetLockTarget();
                _buttons2[i] = new Button[Builder.Buildings[i].Childs.Count];
                _locksChilds[i] = new RectTransform[Builder.Buildings[i].Childs.Count];
                for (int j = 0; j != Builder.Buildings[i].Childs.Count; j++)
                {
                    int child = j;
                    _buttons2[i][j] = InventoryManager.AddButtonLevel2(j + 1, i);
                    _buttons2[i][j].GetComponent<TextureTarget>().SetTexture(Builder.Buildings[i].SharedTextures[j]);
                    _buttons2[i][j].onClick.AddListener(() => OnClick(building, child));

                    _locksChilds[i][j] = _buttons2[i][j].GetComponent<LockTarget>().GetLockTarget();

                    _locksChilds[i][j].gameObject.SetActive(false);
                }
                _buttons1[i].interactable = false;
            }
        }
        else
        {
            for (int i = 0; i != Builder.Buildings.Count; i++)
            {
                for (int j = 0; j != Builder.Buildings[i].Childs.Count; j++)
                {
                    _locksChilds[i][j].gameObject.SetActive(false);
                }
                _buttons1[i].interactable = false;
            }
        }

        InventoryManager.UpdateInventoryLayout();

        StartCoroutine(PrepareToStartDelayed(BuildingIndex, Builder.Buildings[BuildingIndex].HidingPackDelay));
    }
    #endregion

    #region UnityMethods
    private void Start()
    {
        // Collects the finish menu's input fields for GenerateQRCode to lock.
        _usermenuInputs = FinishRect.GetComponentsInChildren<InputField>();
    }
    
    /// <summary>
    /// Pressing N while a building is active marks all its children as placed, which FinishBuilding
    /// then scores as fully built, and runs the same hand-over or finish as BuildingSetupOptions
    /// without its checks.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.N) && _currentBuilding != -1)
        {
            for (int i = 0; i < _building[_currentBuilding].Childs.Count; i++)
                _building[_currentBuilding].Actives[i] = true;
            if (_nextBuilding == -1)
            {
                LabelPreview.gameObject.SetActive(false);
                StartCoroutine(StartFadingRectDelayed(string.Empty, Finish, Builder.Buildings[_currentBuilding].HidingPackDelay));
                StartCoroutine(FinishBuildingDelayed(_currentBuilding, Builder.Buildings[_currentBuilding].HidingPackDelay));
            }
            else
            {
                ScorePreview.gameObject.SetActive(true);
                StartCoroutine(PrepareToStartDelayed(_nextBuilding, Builder.Buildings[_nextBuilding].HidingPackDelay));
                StartCoroutine(FinishBuildingDelayed(_currentBuilding, Builder.Buildings[_nextBuilding].HidingPackDelay));
            }
        }
    }
    #endregion
}
