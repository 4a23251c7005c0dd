/*
 * Builds and switches two grids of two-sided sequin pieces whose faces show slices of four shared
 * materials. In the Menu state Start builds the mini grid inside a UI-marked rectangle and the def
 * grid from spawnPoint, keeps both across scene loads and hides mini. ChangePattern, Change, or a
 * pattern change noticed by Update then activates one grid, resets the materials' tiling and
 * second-texture offsets, and refills SequinsController.I's piece and face lists from that grid's
 * children. SetTexture puts a texture and color on the up or down face materials of both layers.
 */
using UnityEngine;
using UnityEngine.UI;

public class Segmenting : MonoBehaviour
{
    public enum Pattern { def, mini };

    /// <summary>
    /// Singleton; a later instance destroys itself in Awake and leaves this one in place.
    /// </summary>
    public static Segmenting I;
    public Texture2D tex;
    public Texture2D tex2;
    /// <summary>
    /// mat1 and mat3 texture the up and down faces of the base layer, and mat2 and mat4 those of
    /// the shifted layer; their tiling and _SecondTex offsets are reset on each build and pattern
    /// switch.
    /// </summary>
    public Material mat1, mat2, mat3, mat4;
    /// <summary>
    /// Grid size in pieces. Start builds mini with the values set here, then sets cols to 20 for
    /// def; rows becomes cols times aspect for def and a fixed 20 for mini.
    /// </summary>
    public int cols, rows;
    /// <summary>
    /// scale is both piece size and spacing in world units; scaleMini is the quiz area width
    /// divided by cols and is used as scale for the mini build.
    /// </summary>
    public float aspect, sizeAspect, scale, scaleMini;
    public int side;
    public GameObject eventBg;
    public Camera cam;
    public Transform spawnPoint;
    /// <summary>
    /// World z on which every piece and projected corner is placed.
    /// </summary>
    public float z;

    float quizOffsetX = 0.025f;
    float quizOffsetY = 0.02f;
    /// <summary>
    /// Second-texture offset for mat2 and mat4 on the def grid; BuildPiecesTwoSide declares locals
    /// with the same names, so it reaches these through this.
    /// </summary>
    float offsetX = 0.025f;
    float offsetY = 0.02f;

    float buf = 20;


    [Header("Patterns")]
    public GameObject def;
    public GameObject mini;
    public Pattern pattern;
    /// <summary>
    /// Last applied pattern; Update acts only while it differs from pattern, and each switch sets
    /// it first so the same change is not run twice.
    /// </summary>
    Pattern patternBuf;
    public int pat;

    [Header("Quiz")]
    public Transform leftBottomPoint;
    public Transform rightTopPoint;

    /// <summary>
    /// Piece prefab; child 0 is the down face, 1 the up face, 2 and 3 their shadows, the order
    /// every list fill below relies on.
    /// </summary>
    public GameObject prefab;

    void Awake()
    {


        // A second instance destroys its own GameObject and sets pat to 1 on the one already
        // registered.
        if (I != null)
        {
            Destroy(gameObject);
            I.pat = 1;
        }
        else
        {
            I = this;
        }
    }

    void Start()
    {
        // Puts eventBg at the screen centre, 1.2 units in front of cam.
        eventBg.transform.position = cam.ScreenToWorldPoint(new Vector3(cam.pixelWidth * 0.5f, cam.pixelHeight * 0.5f, 1.2f));
        foreach (var item in SequinsController.I.objs)
        {
            // Adds a random value in [-0.1, 0.1] to the y component of each listed piece's
            // rotation quaternion, giving every piece a small random tilt.
            item.transform.rotation = new Quaternion(item.transform.rotation.x, item.transform.rotation.y+Random.Range(-0.1f,0.1f), item.transform.rotation.z, item.transform.rotation.w);
        }
        // Grids are built only in the Menu state. Later loads reuse the ones that were
        // kept alive.
        if (Game.I.menuState == Game.MenuState.Menu)
        {

            // Maps the corner from UI camera world space to screen pixels, then into the world
            // space of Game.I.cams[0], and pins it to z.
            Vector3 lb = Game.I.cams[0].ScreenToWorldPoint(Game.I.UICam.GetComponent<Camera>().WorldToScreenPoint(leftBottomPoint.position));
            lb.z = z;

            Vector3 rt = Game.I.cams[0].ScreenToWorldPoint(Game.I.UICam.GetComponent<Camera>().WorldToScreenPoint(rightTopPoint.position));
            rt.z = z;

            Vector3 lt = new Vector3(lb.x, rt.y, z);
            Vector3 rb = new Vector3(rt.x, lb.y, z);

            // Fits cols pieces across the quiz width: a 4-unit wide area with cols 20 gives 0.2
            // per piece.
            scaleMini = Vector3.Distance(lb, rb) / cols;



            scale = scaleMini;

            // Must run before cols and scale are overwritten below, since it reads both; its
            // pieces go under mini and are not added to SequinsController lists.
            BuildPiecesTwoSideQuiz();

            cols = 20;
            scale = 0.34f;

            // Builds def with 20 columns of 0.34-unit pieces and registers every piece in
            // SequinsController's lists.
            BuildPiecesTwoSide();

            SequinsController.I.RotateAllDown();

            // Keeps both grids and the object named 3D alive across scene loads; mini stays hidden
            // until a switch to the mini pattern.
            DontDestroyOnLoad(def);
            DontDestroyOnLoad(mini);

            DontDestroyOnLoad(GameObject.Find("3D"));

            mini.SetActive(false);
        }

    }

    /// <summary>
    /// Main hides both grids. Play, edit, photo and paint states and the Menu state use def, and
    /// every other state uses mini.
    /// </summary>
    public void ChangePattern()
    {
        // Main hides both grids without touching pattern or patternBuf, so SequinsController's
        // lists keep the last active grid's pieces.
        if (Game.I.menuState == Game.MenuState.Main)
        {
            def.SetActive(false);
            mini.SetActive(false);
        }
        else if(Game.I.menuState == Game.MenuState.Game || Game.I.menuState == Game.MenuState.Make
            || Game.I.menuState == Game.MenuState.Photo || Game.I.menuState == Game.MenuState.Painter
            || Game.I.menuState == Game.MenuState.Menu)
        {
            pattern = Pattern.def;
            Change();
        }
        else
        {
            pattern = Pattern.mini;
            Change();
        }
    }

    public void Change()
    {
        switch (pattern)
        {
            case Pattern.def:
                // Recording the pattern here stops Update from running the same switch again on
                // the next frame.
                patternBuf = pattern;
                mini.SetActive(false);
                def.SetActive(true);

                // Base-layer materials get no second-texture offset; the shifted layer's get the
                // offsetX and offsetY fields, 0.025 and 0.02.
                mat1.SetTextureOffset("_SecondTex", new Vector2(0, 0));
                mat3.SetTextureOffset("_SecondTex", new Vector2(0, 0));
                mat2.SetTextureOffset("_SecondTex", new Vector2(offsetX, offsetY));
                mat4.SetTextureOffset("_SecondTex", new Vector2(offsetX, offsetY));

                cols = 20;
                // Keeps def's proportions: aspect 1.5 gives rows 30 and tiling 20 by 30.
                rows = Mathf.RoundToInt(cols * aspect);

                mat1.mainTextureScale = new Vector2(cols, rows);
                mat2.mainTextureScale = new Vector2(cols, rows);
                mat3.mainTextureScale = new Vector2(cols, rows);
                mat4.mainTextureScale = new Vector2(cols, rows);

                // The lists are emptied and refilled from def's children so every index in them
                // points at a piece of the active grid, with children 0 to 3 going to the down
                // face, up face, down shadow and up shadow lists.
                SequinsController.I.objs.Clear();
                SequinsController.I.DownSideSequins.Clear();
                SequinsController.I.UpSideSequins.Clear();
                SequinsController.I.DownSideSequinsShadows.Clear();
                SequinsController.I.UpSideSequinsShadows.Clear();

                for (int i = 0; i< def.transform.childCount;i++) {
                    GameObject sequin = def.transform.GetChild(i).gameObject;
                    SequinsController.I.objs.Add(sequin);

                    SequinsController.I.UpSideSequins.Add(sequin.transform.GetChild(1).gameObject);
                    SequinsController.I.DownSideSequins.Add(sequin.transform.GetChild(0).gameObject);
                    SequinsController.I.UpSideSequinsShadows.Add(sequin.transform.GetChild(3).gameObject);
                    SequinsController.I.DownSideSequinsShadows.Add(sequin.transform.GetChild(2).gameObject);
                }



                SequinsController.I.RotateAllDown();

                break;
            case Pattern.mini:
                patternBuf = pattern;
                mini.SetActive(true);
                def.SetActive(false);



                // The same offsets BuildPiecesTwoSideQuiz gives the mini grid when it is built.
                mat1.SetTextureOffset("_SecondTex", new Vector2(0.02f, 0.02f));
                mat3.SetTextureOffset("_SecondTex", new Vector2(0.02f, 0.02f));
                mat2.SetTextureOffset("_SecondTex", new Vector2(0.045f, 0.04f));
                mat4.SetTextureOffset("_SecondTex", new Vector2(0.045f, 0.04f));

                cols = 20;
                // mini uses a fixed 20 by 20 tiling whatever aspect is.
                rows = 20;

                mat1.mainTextureScale = new Vector2(cols, rows);
                mat2.mainTextureScale = new Vector2(cols, rows);
                mat3.mainTextureScale = new Vector2(cols, rows);
                mat4.mainTextureScale = new Vector2(cols, rows);

                SequinsController.I.objs.Clear();
                SequinsController.I.DownSideSequins.Clear();
                SequinsController.I.UpSideSequins.Clear();
                SequinsController.I.DownSideSequinsShadows.Clear();
                SequinsController.I.UpSideSequinsShadows.Clear();

                // Same refill as for def, taken from mini's children.
                for (int i = 0; i < mini.transform.childCount; i++)
                {
                    GameObject sequin = mini.transform.GetChild(i).gameObject;
                    SequinsController.I.objs.Add(sequin);

                    SequinsController.I.UpSideSequins.Add(sequin.transform.GetChild(1).gameObject);
                    SequinsController.I.DownSideSequins.Add(sequin.transform.GetChild(0).gameObject);
                    SequinsController.I.UpSideSequinsShadows.Add(sequin.transform.GetChild(3).gameObject);
                    SequinsController.I.DownSideSequinsShadows.Add(sequin.transform.GetChild(2).gameObject);
                }

                SequinsController.I.RotateAllDown();

                break;
        }
    }

    void Update()
    {
        // Applies a pattern value set without calling Change, for example from the Inspector or
        // another script, with the same steps Change uses.
        if (patternBuf != pattern)
        {
            switch (pattern)
            {
                case Pattern.def:
                    patternBuf = pattern;
                    mini.SetActive(false);
                    def.SetActive(true);

                    mat1.SetTextureOffset("_SecondTex", new Vector2(0, 0));
                    mat3.SetTextureOffset("_SecondTex", new Vector2(0, 0));
                    mat2.SetTextureOffset("_SecondTex", new Vector2(offsetX, offsetY));
                    mat4.SetTextureOffset("_SecondTex", new Vector2(offsetX, offsetY));

                    cols = 20;
                    rows = Mathf.RoundToInt(cols * aspect);

                    mat1.mainTextureScale = new Vector2(cols, rows);
                    mat2.mainTextureScale = new Vector2(cols, rows);
                    mat3.mainTextureScale = new Vector2(cols, rows);
                    mat4.mainTextureScale = new Vector2(cols, rows);

                    SequinsController.I.objs.Clear();
                    SequinsController.I.DownSideSequins.Clear();
                    SequinsController.I.UpSideSequins.Clear();
                    SequinsController.I.DownSideSequinsShadows.Clear();
                    SequinsController.I.UpSideSequinsShadows.Clear();

                    for (int i = 0; i < def.transform.childCount; i++)
                    {
                        GameObject sequin = def.transform.GetChild(i).gameObject;
                        SequinsController.I.objs.Add(sequin);

                        SequinsController.I.UpSideSequins.Add(sequin.transform.GetChild(1).gameObject);
                        SequinsController.I.DownSideSequins.Add(sequin.transform.GetChild(0).gameObject);
                        SequinsController.I.UpSideSequinsShadows.Add(sequin.transform.GetChild(3).gameObject);
                        SequinsController.I.DownSideSequinsShadows.Add(sequin.transform.GetChild(2).gameObject);
                    }

                    SequinsController.I.RotateAllDown();

                    break;
                case Pattern.mini:
                    patternBuf = pattern;
                    mini.SetActive(true);
                    def.SetActive(false);



                    mat1.SetTextureOffset("_SecondTex", new Vector2(0.02f, 0.02f));
                    mat3.SetTextureOffset("_SecondTex", new Vector2(0.02f, 0.02f));
                    mat2.SetTextureOffset("_SecondTex", new Vector2(0.045f, 0.04f));
                    mat4.SetTextureOffset("_SecondTex", new Vector2(0.045f, 0.04f));

                    cols = 20;
                    rows = 20;

                    mat1.mainTextureScale = new Vector2(cols, rows);
                    mat2.mainTextureScale = new Vector2(cols, rows);
                    mat3.mainTextureScale = new Vector2(cols, rows);
                    mat4.mainTextureScale = new Vector2(cols, rows);

                    SequinsController.I.objs.Clear();
                    SequinsController.I.DownSideSequins.Clear();
                    SequinsController.I.UpSideSequins.Clear();
                    SequinsController.I.DownSideSequinsShadows.Clear();
                    SequinsController.I.UpSideSequinsShadows.Clear();

                    for (int i = 0; i < mini.transform.childCount; i++)
                    {
                        GameObject sequin = mini.transform.GetChild(i).gameObject;
                        SequinsController.I.objs.Add(sequin);

                        SequinsController.I.UpSideSequins.Add(sequin.transform.GetChild(1).gameObject);
                        SequinsController.I.DownSideSequins.Add(sequin.transform.GetChild(0).gameObject);
                        SequinsController.I.UpSideSequinsShadows.Add(sequin.transform.GetChild(3).gameObject);
                        SequinsController.I.DownSideSequinsShadows.Add(sequin.transform.GetChild(2).gameObject);
                    }

                    SequinsController.I.RotateAllDown();

                    break;
            }
        }
    }

    public void BuildPiecesTwoSide()
    {
        // The same second-texture offsets Change applies for def.
        mat1.SetTextureOffset("_SecondTex", new Vector2(0, 0));
        mat3.SetTextureOffset("_SecondTex", new Vector2(0, 0));
        mat2.SetTextureOffset("_SecondTex", new Vector2(this.offsetX, this.offsetY));
        mat4.SetTextureOffset("_SecondTex", new Vector2(this.offsetX, this.offsetY));

        // This local hides the rows field: with cols 20 and aspect 1.5 the build uses 30 rows and
        // the field keeps its value.
        int rows = Mathf.RoundToInt(cols * aspect);
        Vector3 vec = spawnPoint.position;
        vec.z = z;

        float _x = vec.x;

        //==================================FRONT======================//
        float offsetX = 1f / cols;
        // These locals are the UV width and height of one cell and hide the offset fields; cols 20
        // gives 0.05 and rows 30 about 0.0333.
        float offsetY = 1f / rows;

        // half and sixteenth set the shifted layer's offset: for scale 0.34, half is 0.17 and
        // sixteenth 0.02125, so that layer starts 0.19125 higher and 0.17 further right; fourth
        // and eighth only lead to sixteenth.
        float half = scale / 2f;

        float fourth = half / 2f;
        float eighth = fourth / 2f;
        float sixteenth = eighth / 2f;
        mat1.mainTextureScale = new Vector2(cols, rows);
        mat2.mainTextureScale = new Vector2(cols, rows);
        mat3.mainTextureScale = new Vector2(cols, rows);
        mat4.mainTextureScale = new Vector2(cols, rows);

        // First layer: rows by cols pieces spaced by scale from spawnPoint, built row by row
        // upward, with x reset to the start after each row.
        for (int j = 0; j < rows; ++j)
        {
            for (int i = 0; i < cols; ++i)
            {
                GameObject instance = Instantiate(prefab);

                Transform tr = instance.transform;

                tr.position = vec;

                tr.localScale = new Vector3(scale, scale, scale);

                tr.rotation = new Quaternion(tr.rotation.x, tr.rotation.y, tr.rotation.z, tr.rotation.w);

                // Each piece goes into objs and the four face lists in the same order, so index k
                // in every list refers to the same piece.
                SequinsController.I.objs.Add(instance);
                instance.transform.parent = def.transform;

                SequinsController.I.UpSideSequins.Add(instance.transform.GetChild(1).gameObject);
                SequinsController.I.DownSideSequins.Add(instance.transform.GetChild(0).gameObject);
                SequinsController.I.UpSideSequinsShadows.Add(instance.transform.GetChild(3).gameObject);
                SequinsController.I.DownSideSequinsShadows.Add(instance.transform.GetChild(2).gameObject);



                instance.transform.GetChild(1).GetComponent<Renderer>().material = mat1;
                // MeshFilter.mesh gives this renderer its own mesh copy, so editing its UVs leaves
                // the prefab's and other pieces' meshes unchanged.
                Mesh mesh = instance.transform.GetChild(1).GetComponent<MeshFilter>().mesh;
                Vector2[] uv = mesh.uv;

                // The up face shows cell (i, j): for i 2 and j 1 with 0.05 by 0.0333 cells it
                // spans u 0.1 to 0.15 and v 0.0333 to 0.0667.
                uv[0] = new Vector2(i * offsetX, j * offsetY);
                uv[3] = new Vector2(i * offsetX, (j + 1) * offsetY);
                uv[1] = new Vector2((i + 1) * offsetX, (j + 1) * offsetY);
                uv[2] = new Vector2((i + 1) * offsetX, j * offsetY);

                mesh.uv = uv;

                instance.transform.GetChild(0).GetComponent<Renderer>().material = mat3;
                Mesh mesh2 = instance.transform.GetChild(0).GetComponent<MeshFilter>().mesh;
                Vector2[] uv2 = mesh2.uv;

                // The down face takes the cell below and left of corner (i, j), from i-1, j-1 to
                // i, j, with its vertices assigned in the opposite direction; when i or j is 0 its
                // coordinates go below zero.
                uv2[0] = new Vector2(i * offsetX, j * offsetY);
                uv2[3] = new Vector2(i * offsetX, (j - 1) * offsetY);
                uv2[1] = new Vector2((i - 1) * offsetX, (j - 1) * offsetY);
                uv2[2] = new Vector2((i - 1) * offsetX, j * offsetY);

                mesh2.uv = uv2;



                vec.x += scale;
            }
            vec.y += scale;
            vec.x = _x;
        }



        // Second layer restarts from spawnPoint, uses mat2 and mat4, and is shifted by half a
        // piece in x and by half plus a sixteenth in y on its first row.
        vec = spawnPoint.position;
        vec.z = z;
        _x = vec.x;

        for (int j = 0; j < rows; ++j)
        {
            // Here y moves before each row, unlike in the first layer, so row 0 lands at half plus
            // sixteenth and each later row one scale higher.
            if (j == 0) vec.y += half + sixteenth;
            else vec.y += scale;

            vec.x = _x + half;

            for (int i = 0; i < cols; ++i)
            {
                GameObject instance = Instantiate(prefab);

               

                Transform tr = instance.transform;

                tr.position = vec;

                tr.localScale = new Vector3(scale, scale, scale);

                tr.rotation = new Quaternion(tr.rotation.x, tr.rotation.y, tr.rotation.z, tr.rotation.w);

                SequinsController.I.objs.Add(instance);

                instance.transform.parent = def.transform;

                SequinsController.I.UpSideSequins.Add(instance.transform.GetChild(1).gameObject);
                SequinsController.I.DownSideSequins.Add(instance.transform.GetChild(0).gameObject);
                SequinsController.I.UpSideSequinsShadows.Add(instance.transform.GetChild(3).gameObject);
                SequinsController.I.DownSideSequinsShadows.Add(instance.transform.GetChild(2).gameObject);


                
                // Same UV layout as the first layer, but mat2 and mat4 carry the larger _SecondTex
                // offset, so the second texture is sampled shifted on this layer.
                instance.transform.GetChild(1).GetComponent<Renderer>().material = mat2;
                Mesh mesh = instance.transform.GetChild(1).GetComponent<MeshFilter>().mesh;
                Vector2[] uv = mesh.uv;

                uv[0] = new Vector2(i * offsetX, j * offsetY);
                uv[3] = new Vector2(i * offsetX, (j + 1) * offsetY);
                uv[1] = new Vector2((i + 1) * offsetX, (j + 1) * offsetY);
                uv[2] = new Vector2((i + 1) * offsetX, j * offsetY);

                mesh.uv = uv;

                instance.transform.GetChild(0).GetComponent<Renderer>().material = mat4;
                Mesh mesh2 = instance.transform.GetChild(0).GetComponent<MeshFilter>().mesh;
                Vector2[] uv2 = mesh2.uv;

                uv2[0] = new Vector2(i * offsetX, j * offsetY);
                uv2[3] = new Vector2(i * offsetX, (j - 1) * offsetY);
                uv2[1] = new Vector2((i - 1) * offsetX, (j - 1) * offsetY);
                uv2[2] = new Vector2((i - 1) * offsetX, j * offsetY);

                mesh2.uv = uv2;



                vec.x += scale;
            }
        }

        // Turns every object in objs, including any registered before this build, toward a point
        // on the SequinsController.I.main rectangle taken 10 pixels below the bottom centre of its
        // camera's screen.
        foreach (GameObject item in SequinsController.I.objs)
        {
            RectTransformUtility.ScreenPointToWorldPointInRectangle(SequinsController.I.main, new Vector2(SequinsController.I.cam.pixelWidth / 2, -10), SequinsController.I.cam, out SequinsController.I.mainPos);
            Quaternion rotate = Quaternion.LookRotation(new Vector3(item.transform.position.x, SequinsController.I.mainPos.y, item.transform.position.z - 0.2f) - item.transform.position, Vector3.up);
            // Only the z component of the look rotation is kept; x and w become 0 and y becomes 1.
            rotate = new Quaternion(0, 1, rotate.z, 0);
            item.transform.rotation = rotate;
        }
    }

    public void BuildPiecesTwoSideQuiz() {
        // The same offsets Change applies for mini.
        mat1.SetTextureOffset("_SecondTex", new Vector2(0.02f, 0.02f));
        mat3.SetTextureOffset("_SecondTex", new Vector2(0.02f, 0.02f));
        mat2.SetTextureOffset("_SecondTex", new Vector2(0.045f, 0.04f));
        mat4.SetTextureOffset("_SecondTex", new Vector2(0.045f, 0.04f));
        
        
        // Starts at the leftBottomPoint corner projected from the UI camera into Game.I.cams[0],
        // so the grid begins at the quiz area's lower left.
        Vector3 vec = Game.I.cams[0].ScreenToWorldPoint(Game.I.UICam.GetComponent<Camera>().WorldToScreenPoint(leftBottomPoint.position));
        vec.z = z;

        float _x = vec.x;

        //==================================FRONT======================//
        float offsetX = 1.0f / cols;
        // Uses the rows field as it stands rather than deriving it from aspect; with cols 20 and
        // rows 20 each cell is 0.05 by 0.05 in UV.
        float offsetY = 1.0f / rows;

        float half = scale / 2f;

        float fourth = half / 2f;
        float eighth = fourth / 2f;
        float sixteenth = eighth / 2f;
        mat1.mainTextureScale = new Vector2(cols, rows);
        mat2.mainTextureScale = new Vector2(cols, rows);
        mat3.mainTextureScale = new Vector2(cols, rows);
        mat4.mainTextureScale = new Vector2(cols, rows);

        for (int j = 0; j < rows; ++j)
        {
            for (int i = 0; i < cols; ++i)
            {
                GameObject instance = Instantiate(prefab);

                Transform tr = instance.transform;

                tr.position = vec;

                tr.localScale = new Vector3(scale, scale, scale);

                tr.rotation = new Quaternion(tr.rotation.x, tr.rotation.y, tr.rotation.z, tr.rotation.w);


                // Pieces go under mini and, unlike in BuildPiecesTwoSide, are not added to
                // SequinsController lists; Change fills those from mini's children when mini
                // becomes active.
                instance.transform.parent = mini.transform;



                instance.transform.GetChild(1).GetComponent<Renderer>().material = mat1;
                Mesh mesh = instance.transform.GetChild(1).GetComponent<MeshFilter>().mesh;
                Vector2[] uv = mesh.uv;

                uv[0] = new Vector2(i * offsetX, j * offsetY);
                uv[3] = new Vector2(i * offsetX, (j + 1) * offsetY);
                uv[1] = new Vector2((i + 1) * offsetX, (j + 1) * offsetY);
                uv[2] = new Vector2((i + 1) * offsetX, j * offsetY);

                mesh.uv = uv;

                instance.transform.GetChild(0).GetComponent<Renderer>().material = mat3;
                Mesh mesh2 = instance.transform.GetChild(0).GetComponent<MeshFilter>().mesh;
                Vector2[] uv2 = mesh2.uv;

                uv2[0] = new Vector2(i * offsetX, j * offsetY);
                uv2[3] = new Vector2(i * offsetX, (j - 1) * offsetY);
                uv2[1] = new Vector2((i - 1) * offsetX, (j - 1) * offsetY);
                uv2[2] = new Vector2((i - 1) * offsetX, j * offsetY);

                mesh2.uv = uv2;



                vec.x += scale;
            }
            vec.y += scale;
            vec.x = _x;
        }

        // Second layer restarts from the same projected corner and is shifted as in
        // BuildPiecesTwoSide.
        vec = Game.I.cams[0].ScreenToWorldPoint(Game.I.UICam.GetComponent<Camera>().WorldToScreenPoint(leftBottomPoint.position));
        vec.z = z;
        _x = vec.x;

        for (int j = 0; j < rows; ++j)
        {
            if (j == 0) vec.y += half + sixteenth;
            else vec.y += scale;

            vec.x = _x + half;

            for (int i = 0; i < cols; ++i)
            {
                GameObject instance = Instantiate(prefab);

                Transform tr = instance.transform;

                tr.position = vec;

                tr.localScale = new Vector3(scale, scale, scale);

                tr.rotation = new Quaternion(tr.rotation.x, tr.rotation.y, tr.rotation.z, tr.rotation.w);

                instance.transform.parent = mini.transform;



                instance.transform.GetChild(1).GetComponent<Renderer>().material = mat2;
                Mesh mesh = instance.transform.GetChild(1).GetComponent<MeshFilter>().mesh;
                Vector2[] uv = mesh.uv;

                uv[0] = new Vector2(i * offsetX, j * offsetY);
                uv[3] = new Vector2(i * offsetX, (j + 1) * offsetY);
                uv[1] = new Vector2((i + 1) * offsetX, (j + 1) * offsetY);
                uv[2] = new Vector2((i + 1) * offsetX, j * offsetY);

                mesh.uv = uv;

                instance.transform.GetChild(0).GetComponent<Renderer>().material = mat4;
                Mesh mesh2 = instance.transform.GetChild(0).GetComponent<MeshFilter>().mesh;
                Vector2[] uv2 = mesh2.uv;

                uv2[0] = new Vector2(i * offsetX, j * offsetY);
                uv2[3] = new Vector2(i * offsetX, (j - 1) * offsetY);
                uv2[1] = new Vector2((i - 1) * offsetX, (j - 1) * offsetY);
                uv2[2] = new Vector2((i - 1) * offsetX, j * offsetY);

                mesh2.uv = uv2;



                vec.x += scale;
            }
        }

        // Turns the objects currently listed in SequinsController.I.objs the same way as at the
        // end of BuildPiecesTwoSide.
        foreach (GameObject item in SequinsController.I.objs)
        {
            RectTransformUtility.ScreenPointToWorldPointInRectangle(SequinsController.I.main, new Vector2(SequinsController.I.cam.pixelWidth / 2, -10), SequinsController.I.cam, out SequinsController.I.mainPos);
            Quaternion rotate = Quaternion.LookRotation(new Vector3(item.transform.position.x, SequinsController.I.mainPos.y, item.transform.position.z - 0.2f) - item.transform.position, Vector3.up);
            rotate = new Quaternion(0, 1, rotate.z, 0);
            item.transform.rotation = rotate;
        }
    }

    /// <summary>
    /// side 0 sets the texture and _Color on mat3 and mat4, the down faces of both layers; side 1
    /// sets them on mat1 and mat2, the up faces; any other value changes nothing. The tex and side
    /// parameters hide the fields of the same name.
    /// </summary>
    public void SetTexture(Texture2D tex, int side, Color color)
    {
        switch(side){
            case 0:
                mat3.SetTexture("_SecondTex", tex);
                mat4.SetTexture("_SecondTex", tex);

                mat3.SetColor("_Color", color);
                mat4.SetColor("_Color", color);
                break;
            case 1:
                mat1.SetTexture("_SecondTex", tex);
                mat2.SetTexture("_SecondTex", tex);

                mat1.SetColor("_Color", color);
                mat2.SetColor("_Color", color);
                break;
        }
    }
}
