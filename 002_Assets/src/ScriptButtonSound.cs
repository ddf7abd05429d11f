/*
 * Loads the sound files listed in the target's metadata and plays one when a button in the AR
 * content is clicked. Start lets the base class begin loading the model, then adds an AudioSource.
 * For each file it either starts a server download that also writes the file to the cache, or
 * loads the cached copy. When all clips are present downloadDone[1] is set, and once the model
 * flag is set as well the loading prompt closes and the photo return control is shown. Buttons are
 * wired in CheckDownloadDone, after the base class has placed the model under tr.
 */
using UnityEngine;
using System.IO;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UGUIEventModule;
using Assets.Script;
using Assets.Script.Modules.ImageTrackinModule;
using Assets.Script.NetWorkManagerModule;

public class ScriptButtonSound : ScriptModelBase
{
    public Dictionary<string, GameObject> ButtonObject;
    public List<AudioClip> AudioObject;
    public int ButtonIndex = 0;
    private AudioClip[] audioPath;
    private AudioSource audioSource;

    protected override void Start()
    {
        base.Start();
        ButtonObject = new Dictionary<string, GameObject>();
        audioSource = gameObject.AddComponent<AudioSource>();
        ButtonIndex = 0;
        LoadAudioClip();
    }

    /// <summary>
    /// 音频播放
    /// </summary>
    /// <param name="go">按钮对象</param>
    private void OnPlaySound(GameObject go)
    {
        Debug.Log("int.Parse(go.name.Split('n')[1]):" + int.Parse(go.name.Split('n')[1]));
        // The clip index is the text after the first 'n' in the button's name: "Button2" splits
        // into "Butto" and "2", so clip 2 plays.
        audioSource.clip = AudioObject[int.Parse(go.name.Split('n')[1])];
        audioSource.Play();
    }

    /// <summary>
    /// 给按钮物体添加播放监听
    /// </summary>
    private void GetButton()
    {
        // Searches tr and its active descendants; every object whose name contains "Button" gets
        // the click handler.
        Transform[] childs = tr.GetComponentsInChildren<Transform>();
        foreach (Transform child in childs)
        {
            Debug.Log(child.name);
            if (child.name.Contains("Button"))
            {
                Debug.Log("child.name:" + child.name);
                UGUIEventListener.Get(child.gameObject).onClick = OnPlaySound;
            }
        }
    }

    /// <summary>
    /// 加载音频
    /// </summary>
    private void LoadAudioClip()
    {
        targetData[] myObject = JsonMapper.ToObject<targetData[]>(metaData);
        Debug.Log("myObject[0].audio_location.Split('|').Length:" + myObject[0].audio_location.Split('|').Length);
        // audio_location holds file names separated by '|': "a.mp3|b.mp3" gives two clips.
        // audioPath is sized to that count, and the clip list starts with that many empty places,
        // so each load puts its clip at its file's index, in whatever order the loads finish.
        audioPath = new AudioClip[myObject[0].audio_location.Split('|').Length];
        AudioObject.AddRange(audioPath);
        for (int i = 0; i < myObject[0].audio_location.Split('|').Length; i++)
        {
            // CheakExitFile returns true when the file is not cached yet, so this branch downloads
            // it.
            if (CheakExitFile(myObject[0].audio_location.Split('|')[i]))
            {
                Debug.Log("开始下载任务:" + myObject[0].audio_location.Split('|')[i]);
                ACoroutineManager.StartCoroutineTask(DownloadAndCacheAudio(myObject[0].audio_location.Split('|')[i], i),
                    obj =>
                    {
                        WWW www = obj as WWW;
                        Debug.Log("audioPath[i]:" + i);
                        // The prompt closes only when every clip is in its place and the model flag
                        // is already set.
                        if (!AudioObject.Contains(null))
                        {
                            downloadDone[1] = true;
                            if (downloadDone[0] && downloadDone[1])
                            {
                                PromptModuleController.Instance.TurnOffPrompt();
                                downloadDone[0] = false;
                                downloadDone[1] = false;
                                ImageTrackingModuleController.Instance.TakephotoReturn.SetActive(true);
                            }
                        }
                        Debug.Log("实例化成功");
                    });
            }
            else
            {
                StartCoroutine(LoadAudio(myObject[0].audio_location.Split('|')[i], i));
            }
        }
    }

    private IEnumerator LoadAudio(string FileName, int index)
    {
        yield return new WaitForEndOfFrame();
        Debug.Log("加载音频:" + FileName);
        string URL = "file:///" + Application.persistentDataPath + "/" + FileName;
        Debug.Log("LoadPath:" + URL);
        WWW www = new WWW(URL);
        yield return www;
        // The clip goes to its file's place in the list.
        AudioObject[index] = www.GetAudioClip();
        if (!AudioObject.Contains(null))
        {
            downloadDone[1] = true;
            if (downloadDone[0] && downloadDone[1])
            {
                PromptModuleController.Instance.TurnOffPrompt();
                downloadDone[0] = false;
                downloadDone[1] = false;
                ImageTrackingModuleController.Instance.TakephotoReturn.SetActive(true);
            }
        }
        www.Dispose();
    }

    private IEnumerator DownloadAndCacheAudio(string FileName, int index)
    {
        string url = string.Empty;
        url = GlobalData.StorageAddress + Protocol.RPC_C2G_ARScan + FileName;

        Debug.Log("Download From:" + url);
        WWW w = new WWW(url);
        yield return w;
        //如果下载成功
        if (w.isDone)
        {
            // After the yield the request has finished, so the bytes are the whole response.
            byte[] results = w.bytes;
            int receivedBytesLength = results.Length;
            Stream sw;
            FileInfo t = new FileInfo(Application.persistentDataPath + "//" + FileName);
            Debug.Log(Application.persistentDataPath + "/" + FileName);
            // Only a successful download is cached, and the cache path is resolved and must stay
            // inside persistentDataPath; otherwise nothing is written, but the clip is still used
            // below.
            if (w.error == null && IsInsideDataPath(t.FullName))
            {
                if (!t.Exists)
                {
                    sw = t.Create();
                }
                else
                {
                    sw = t.OpenWrite();
                }
                sw.Write(results, 0, receivedBytesLength);
                Debug.Log("下載sw.Length：" + sw.Length);
                sw.Close();
                sw.Dispose();
            }
            else
            {
                Debug.Log("Not cached:" + FileName);
            }
            // Every index exists from LoadAudioClip on; the clip goes to its own one.
            AudioObject[index] = w.GetAudioClip();
        }
        else
        {
            Debug.Log("DownLoad Progress:" + w.progress);
        }
        yield return w;
        w.Dispose();
    }

    private static bool IsInsideDataPath(string fullPath)
    {
        // One separator is added after trimming, so a sibling folder such as ".../files2" does not
        // match ".../files".
        string basePath = Path.GetFullPath(Application.persistentDataPath)
            .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        return Path.GetFullPath(fullPath).StartsWith(basePath, System.StringComparison.Ordinal);
    }

    protected override void CheckDownloadDone()
    {
        // Overrides the base check without calling it, so the base class's ScriptAdaptModel step
        // never runs for this class. Buttons are wired here because the model now exists under tr.
        GetButton();
        if (downloadDone[0] && downloadDone[1])
        {
            PromptModuleController.Instance.TurnOffPrompt();
            downloadDone[0] = false;
            downloadDone[1] = false;
            ImageTrackingModuleController.Instance.TakephotoReturn.SetActive(true);
        }
    }

}
