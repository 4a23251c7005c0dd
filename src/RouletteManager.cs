/*
 * Builds the wheel at start. Each item gets one prefab placed around the Roulette, initialised and
 * added to its prize list. With useRandomValues, each item also gets an equal integer chance and a
 * random quantity.
 */
using UnityEngine;

public class RouletteManager : MonoBehaviour
{
    [System.Serializable]
    public class RouletteItem
    {
        public RewardManager.RewardType type;
        public Sprite sprite;
        public int chance = 10;
        public int quantity = 5;
        public int randomMultiplier = 10;
        public Vector2 randomValues = new Vector2(10, 200);

        public void SetRandomQuantuty()
        {
            // The cast applies before the multiply: a roll of 57.8 becomes 57, and times 10 gives
            // 570.
            quantity = (int) Random.Range(randomValues.x, randomValues.y) * randomMultiplier;
        }
    }


    public GameObject prefab;
    public Roulette roulette;
    public RouletteItem[] items;


    public bool useHalfOffset = true;
    public bool useRandomValues = true;

    // Use this for initialization
    void Start()
    {
        /*  Centre = 360 / n
        **   offset = Centre / 2 ( for rigth models)
        **   foreach item : position = Centre * i + offset


        **/
        int i = 0;
        foreach (RouletteItem item in items)
        {
            
            if(useRandomValues) {
                // Integer division means three items get 33 each, for a total of 99.
                item.chance = 100 / items.Length;
                item.SetRandomQuantuty();
            }
            
            
            // With 8 items, item 2 sits at 90 degrees, or 112.5 with the half offset, which
            // centres it in its slice.
            float ang = 360 * ((float) i / (float) items.Length);
            if (useHalfOffset) ang += 360 * (1f / items.Length) * 0.5f;

            // Rotated by the negative angle, so the wheel turning by that angle brings this prize
            // back to zero.
            GameObject go = Instantiate(prefab, roulette.gameObject.transform.position, Quaternion.Euler(0, 0, -ang), roulette.gameObject.transform);
            go.name = "Prize" + (i+1);
            RoulettePrize p = go.GetComponent<RoulettePrize>();
            p.ItemInit(item.type, item.chance, ang, item.sprite, item.quantity);
            
            roulette.roulettePrizes.Add(p);
            
            i++;
        }
    }
}
