using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZentaRa.Model;
using TMPro;
using DG.Tweening;
using FenroTor.Sound;

/// \brief this class keeps and updates the HP
/// 
/// It is used to show how the HP was distributed amongst the mates at player bidding phase
public class LearningHp : MonoBehaviour
{
    public GameObject northHpHolder = null; // HP holder to NORTH
    public GameObject westHpHolder = null; // HP holder to WEST
    public GameObject southHpHolder = null; // HP holder to SOUTH
    public GameObject eastHpHolder = null; // HP holder to EAST

    // list of hps that players will show when they speak
    public Dictionary<Position, int> playersHp;

    /// \brief basic initialization
    void Awake()
    {
        playersHp = new Dictionary<Position, int>();
    }

    /// \brief shows the HP for a player and adds it to the
    /// local player hp list
    /// 
    /// \remarks immediately skips the counting animation and makes the HP
    /// value appear/update immediately
    public void LoadHP(Position _position, int _hp, bool _show, bool _immediately = false)
    {
        // Only the first value for a position is stored. Later calls with a different HP update
        // the display but not playersHp.
        if (!playersHp.ContainsKey(_position))
            playersHp.Add(_position, _hp);

        GameObject hp = SelectHpHolder(_position);

        if (_show)
        {
            // The holder has to be activated before the counting coroutine starts, because
            // coroutines cannot be started from inactive objects. When hiding, deactivation waits
            // until after the fades are started.
            ActivateHP(_position, true);

            if (_immediately)
                SetHCPImmediately(hp.transform.Find("hpTxt").GetComponent<TextMeshPro>(), _hp);
            else
                StartCoroutine(SetHCP(hp.transform.Find("hpTxt").GetComponent<TextMeshPro>(), _hp));
        }
        ShowHpText(_position, _show, _immediately);
        ShowHpBackground(_position, _show, _immediately);
        // Deactivated last, so the fade-out tweens are started before the object disappears. With
        // a non-immediate fade, the object goes inactive at once anyway.
        if(!_show)
            ActivateHP(_position, _show);
    }

    /// \brief unloads a HP
    /// 
    /// Things that needs to be restored:
    /// Use the object as inactive and restore the animation
    /// to a normal initial HP value.
    public void UnloadHP(Position _position)
    {
        GameObject hp = SelectHpHolder(_position);

        // Reset to 0 so the next LoadHP counts up from a clean value. playersHp is left unchanged.
        SetHCPImmediately(hp.transform.Find("hpTxt").GetComponent<TextMeshPro>(), 0);

        ShowHpText(_position, false, true);
        ShowHpBackground(_position, false, true);
        ActivateHP(_position, false);
    }

    /// \brief selects the actual hp holder based
    /// on a position on the board
    public GameObject SelectHpHolder(Position _position)
    {
        GameObject tmp = null;

        switch (_position)
        {
            case Position.S:
                tmp = southHpHolder;
                break;
            case Position.W:
                tmp = westHpHolder;
                break;
            case Position.N:
                tmp = northHpHolder;
                break;
            case Position.E:
                tmp = eastHpHolder;
                break;
        }

        // Returns null for any Position other than the four seats. Callers dereference the result
        // without checking.
        return tmp;
    }

    /// \brief coroutine that produces a fancy exhibition
    /// of a hcp card udpating from n to m linearly
    /// 
    /// the update produces a counting animation
    private IEnumerator SetHCP(TextMeshPro _hpText, int _hp)
    {
        _hpText.text = "0";
        // Counts from 0 up to _hp inclusive, one step every 0.02 s with a sound per step. For
        // example, 15 HCP takes about 0.32 s. With a negative _hp the loop never runs and the text
        // stays "0".
        for (int i = 0; i <= _hp; i++)
        {
            _hpText.text = i.ToString();

            SoundManager.Instance.PlaySound(Sound.CounterPass);

            yield return new WaitForSeconds(0.02f);
        }
        yield return null;
    }

    /// \brief sets the HCP immediately "disabling" the animation
    private void SetHCPImmediately(TextMeshPro _hpText, int _hp)
    {
        _hpText.text = _hp.ToString();
    }

    /// \brief enables/disables the HCP indicator for a specific position
    /// by setting its active state
    /// 
    /// \remarks Enabling occurs when we know someone said something 
    /// the disabler if for the clear method or the specific position that was unloaded
    public void ActivateHP(Position _position, bool _activate)
    {
        GameObject hp = SelectHpHolder(_position);
        hp.SetActive(_activate);
    }

    /// \brief highlights the HP area when playing bidding
    /// using a simple dotween scale animation
    public void HighlightHP(Position _position)
    {
        GameObject hp = SelectHpHolder(_position);

        // HP value would appear for everyone when the bidding phase starts
        // which would make the game "cheat" so it hides until the
        // player names it out loud
        if (hp.activeSelf)
        {
            Sequence hpAnim = DOTween.Sequence();
            // Start 
            hpAnim.Append(hp.transform.DOScale(1.15f, 0.25f).SetEase(Ease.OutSine));
            hpAnim.Append(hp.transform.DOScale(1.05f, 0.125f).SetEase(Ease.OutSine));

            // Implicit loop
            hpAnim.Append(hp.transform.DOScale(1.15f, 0.125f).SetEase(Ease.OutSine));
            hpAnim.Append(hp.transform.DOScale(1.05f, 0.125f).SetEase(Ease.OutSine));
            hpAnim.Append(hp.transform.DOScale(1.15f, 0.125f).SetEase(Ease.OutSine));

            // Stay animation
            hpAnim.Append(hp.transform.DOScale(0.9f, 0.25f).SetEase(Ease.OutSine));
            
            hpAnim.Play();
        }
    }

    /// \brief fade's in and out the hpLabel and the hpValue
    private void ShowHpText(Position _position, bool _show, bool _immediately = false)
    {
        GameObject hp = SelectHpHolder(_position);
        hp.transform.Find("hpLabel").GetComponent<TextMeshPro>().DOFade(_show ? 1.0f : 0.0f, _immediately ? 0.0f : 0.3f);
        hp.transform.Find("hpTxt").GetComponent<TextMeshPro>().DOFade(_show ? 1.0f : 0.0f, _immediately ? 0.0f : 0.3f);
    }

    /// \brief fade's in and out the hp divider
    private void ShowHpBackground(Position _position, bool _show, bool _immediately = false)
    {
        GameObject hp = SelectHpHolder(_position);
        hp.transform.Find("dividerHp").GetComponent<SpriteRenderer>().DOFade(_show ? 1.0f : 0.0f, _immediately ? 0.0f : 0.2f);
    }
}
