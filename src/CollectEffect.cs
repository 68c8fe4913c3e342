/*
 * Animates coin and equipment icons that fly from an emit point to a target transform and then
 * report their count. Each Emit call creates a UI Image child with a random starting velocity and
 * queues a Record. Update steps every record in each list. When one arrives, DoFly passes its
 * count to the matching callback, destroys the icon and removes the record.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class CollectEffect : MonoBehaviour {
    public float maxEmitSpeed;
    public float accelSpeed;


    public Sprite coinSprite;
    public Transform coinTarget;

    public Sprite equipSprite;
    public Transform equipTarget;

    public System.Action<int> coinCallback;
    public System.Action<int> equipCallback;


    private class Record {
        public Transform trans;
        public Vector3 speed;
        public int count;

        public Record(Transform trans, Vector3 speed, int count) {
            this.trans = trans;
            this.speed = speed;
            this.count = count;
        }
    }

    List<Record> coins = new List<Record>();
    List<Record> equips = new List<Record>();

    public void EmitCoins(int count, Vector3 position) {
        coins.Add(CreateRecord(coinSprite, position, count));
    }

    public void EmitEquips(int count, Vector3 position) {
        equips.Add(CreateRecord(equipSprite, position, count));
    }

    void Update() {
        if (coins.Count > 0)
            DoFly(coins, coinTarget.position, coinCallback);

        if (equips.Count > 0)
            DoFly(equips, equipTarget.position, equipCallback);
    }

    void DoFly(List<Record> list, Vector3 target, System.Action<int> cb) {
        for (int i = 0; i < list.Count; ++i) {
            if (FlyStep(list[i], target)) {
                if (cb != null)
                    cb(list[i].count);
                Destroy(list[i].trans.gameObject);

                // Swap-remove: the last record moves into slot i and --i steps it in this same
                // frame. List order is not kept.
                if (list.Count > 1)
                    list[i] = list[list.Count - 1];
                list.RemoveAt(list.Count - 1);
                --i;
            }
        }
    }

    Record CreateRecord(Sprite sprite, Vector3 position, int count) {
        GameObject go = new GameObject();
        go.transform.parent = transform;
        go.transform.localScale = Vector3.one;
        
        Image image = go.AddComponent<Image>();
        image.sprite = sprite;
        image.SetNativeSize();

        // Each axis gets a random start speed within plus or minus maxEmitSpeed.
        Vector3 speed = new Vector3(Random.Range(-maxEmitSpeed, maxEmitSpeed), Random.Range(-maxEmitSpeed, maxEmitSpeed), 0);
        
        // The start is local to this transform, while FlyStep works in world positions.
        go.transform.localPosition = position;

        return new Record(image.transform, speed, count);
    }
    
    bool FlyStep(Record c, Vector3 target) {
        Vector3 pos = c.trans.position;
        Vector3 move = target - pos;
        move.z = 0;
        float mag = move.magnitude;
        // An icon counts as arrived within 20 world units of the target, with z ignored.
        if (mag < 20) {
            return true;
        }

        // move/mag is the unit direction, so each frame adds accelSpeed*deltaTime toward the
        // target.
        c.speed += move * (accelSpeed * Time.deltaTime / mag);
        
        // The speed loses 10% per frame before moving, for example from 100 to 90, so the damping
        // depends on frame rate.
        c.speed *= 0.9f;
        pos += c.speed * Time.deltaTime;
        c.trans.position = pos;
        return false;
    }
}
