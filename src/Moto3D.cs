/*
 * Manages a set of motorbike models. It shows only the bike matching GameConfig.motorbikeIndex,
 * tints their materials by lock state and spawns a smoke effect on change. It also switches the
 * bikes between a spinning showcase pose and a fixed display pose. Bike indices are 1-based, so
 * index n refers to moto[n-1].
 */
using UnityEngine;

public class Moto3D : MonoBehaviour {

    public GameObject[] moto;
	public Material[] motoMaterial;
    public GameObject smoke;

    Vector3 selectPostion = new Vector3(-0.13f,0.7f,-0.24f); 

	void Awake()
	{

	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnEnable()
    {
        // Reloads the saved choice every time the object is enabled, so the shown model follows
        // the stored selection.
        GameConfig.motorbikeIndex = GameDataManger.GetMotoIndex();
        Init(GameConfig.motorbikeIndex);
    }

    //初始化当前默认的机车
    public void Init(int index)
    {
        for (int i = 0; i < moto.Length; i++)
        {
            // Index 1 activates moto[0]; an index of 0 or above moto.Length leaves every bike
            // hidden.
            if ((i+1) == index)
            {
                moto[i].SetActive(true);
            }else
            {
                moto[i].SetActive(false);
            }
        }
    }
 
	public void LockAndUnlock(int isUnLock,int index)
	{
		if(isUnLock>0)
		{
			// Sets the color on the Material object itself, so every renderer using it changes:
			// mid grey when unlocked, dark grey when locked.
			motoMaterial[index-1].color=new Color(0.58f,0.58f,0.58f);
		}else
		{
			motoMaterial[index-1].color=new Color(0.2f,0.2f,0.2f);
		}
	}

    public void RefreshBtn()
    {
		moto[GameConfig.motorbikeIndex - 1].GetComponent<MotoItemUI>().InitUI();
    }


	public void ChangeMoto(int index)
	{
		Instantiate(smoke);
        Init(index);
	}

    public void Smoke()
    {
        Instantiate(smoke);
    }

    //移动模型
    public void MoveMoto()
    {
        for(int i=0;i<moto.Length;i++)
        {
            moto[i].transform.localPosition = selectPostion;
            // Starts each bike's MoveRotate spin at the shared showcase position.
            moto[i].GetComponent<MoveRotate>().enabled = true;

        }
    }

    public void ResetMoto(int index)
    {
        for (int i = 0; i < moto.Length; i++)
        {
            if ((i + 1) == index)
            {
                moto[i].SetActive(true);
            }
            else
            {
                moto[i].SetActive(false);
            }
            // Stops the spin and snaps every bike to a 130-degree yaw, undoing MoveMoto.
            moto[i].GetComponent<MoveRotate>().enabled = false;
            moto[i].transform.localRotation = Quaternion.Euler(new Vector3(0, 130, 0));

        }
        moto[index - 1].transform.localPosition = new Vector3(0.44f, 0.7f, -0.41f);
    }
}
