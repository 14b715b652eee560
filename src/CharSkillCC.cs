/*
 * Tracks and runs the crowd-control effects and buffs on one character, driving their timers, stat
 * changes, visual effects and team membership. AddCC is the entry point. It drops effects blocked
 * by immunity, protection or death, and applies MoveLock, BlackHole and Pig at once. It merges a
 * new effect into a running one of the same type, or else passes it to BeHitCC and then RunCC.
 * RunCC stores the data in that type's field, applies stat changes and starts a coroutine or tween
 * tagged with the type name plus _rNo and _teamTypeTemp, so ExitCC, ExitBuff and the Off methods
 * can stop it by the same tag. Each running loop reads its field on every tick, so replacing the
 * data in the field changes the running effect without restarting it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Spine.Unity;
using MovementEffects;

public class CharSkillCC : MonoBehaviour
{	
	/// <summary>
	/// When true, AddCC refuses every effect except Haste; Awake and InitCC set it back to false.
	/// </summary>
	public bool					_ccProtect = false;
	
	/// <summary>
	/// Pooled effect of the current stun; OffStun returns it to the pool whose name matches the
	/// stun type, so the type must still be known when it runs.
	/// </summary>
	private GameObject			_fxStun;
	/// <summary>
	/// The single haste loop effect; RunCC pops one only while this is null, so a stacked haste
	/// reuses the one already shown.
	/// </summary>
	private GameObject			_fxHaste;
	
	public CharCharacter			_charCharacter;
	/// <summary>
	/// Knockback landing point, set by RunCC and read once when the KnockBack coroutine starts.
	/// </summary>
	public Vector3					_endPos;

	/// <summary>
	/// Per-type state: non-null means that effect is active, and the coroutine or tween for the
	/// type reads the field on every tick.
	/// </summary>
	[HideInInspector] public CCData			_knockBackData;
	[HideInInspector] public CCData			_stunData;
	[HideInInspector] public CCData			_slowData;
	[HideInInspector] public CCData			_dotData;
	[HideInInspector] public CCData			_bleedingData;
	[HideInInspector] public CCData			_intoxicationData;
	[HideInInspector] public CCData			_burningBuildingData;
	[HideInInspector] public CCData			_slowAttackData;
	[HideInInspector] public CCData			_hasteData;
	[HideInInspector] public CCData			_AirBorneData;
	[HideInInspector] public CCData			_dotHealData;
	/// <summary>
	/// The active shield; it is cleared by OffOneProtect, which runs on expiry, when a new shield
	/// replaces it, and from ExitBuff.
	/// </summary>
	public CCData			_oneProtect;
	[HideInInspector] public CCData			_seductionData;

	/// <summary>
	/// The shield's visual; a delayed callback in OffOneProtect returns it to the pool and nulls
	/// it, so it can outlive _oneProtect by two seconds.
	/// </summary>
	public GameObject		_goFxProtected;
	
	/// <summary>
	/// Nulls every per-type field without undoing stats, coroutines or effects, so it is only fit
	/// for the moment before anything has run.
	/// </summary>
	private void ResetData()
	{
		_knockBackData = null;
		_stunData = null;
		_slowData = null;
		_dotData = null;
		_bleedingData = null;
		_intoxicationData = null;
		_burningBuildingData = null;
		_slowAttackData = null;
		_hasteData = null;
		_AirBorneData = null;
		_dotHealData = null;
		_oneProtect = null;
		_seductionData = null;
	}

	private void Awake()
	{
		_ccProtect = false;

		// Cached once; every method here relies on this component sitting on the same object as
		// the character.
		_charCharacter = GetComponent<CharCharacter>();

		ResetData();
	}


	/// <summary>
	/// Effect types that AddCC ignores outright; AddImmuneType keeps it free of duplicates.
	/// </summary>
	List<eCCType> _immuneType = new List<eCCType>();
	/// <summary>
	/// Readies the component for a new use: protection off, immunities cleared, then a full ExitCC.
	/// _originalTeam is read from the team at this moment, and Seduction later returns the unit to
	/// it.
	/// </summary>
	public void InitCC()
	{
		_ccProtect = false;
		_originalTeam = _charCharacter._teamType;
		_immuneType.Clear();

		ExitCC();
	}


	//-- 상태이상 Run
	public void RunCC(CCData ccData)
	{
		#region 일회성발동스킬들
		if(ccData._type == eCCType.OneProtect)
		{
			// Kills the expiry timer of any shield already running, so it cannot switch off the
			// shield being placed now.
			DOTween.Kill("OneProtect" + this.GetInstanceID());
			// A broken shield still waiting to go back to the pool goes back now.
			DOTween.Complete("OneProtectDestroyEff" + this.GetInstanceID(), true);
		
			// The pending return callback reads _goFxProtected only when it fires, which is why it
			// is completed above before this field points at the new shield.
			_goFxProtected = MNObjectPool.Instance.PopFromPool("FX_" + ccData._effName + "_Shield_Loop");
			_goFxProtected.transform.SetParent(_charCharacter._centerPos);
			if(_charCharacter._myAnimation != null)
				_goFxProtected.transform.position = _charCharacter._myAnimation.transform.position;

			// Raised 1.5 units for this card only.
			if(_charCharacter._myStats.eCard == eCard.BoneDragon)
				_goFxProtected.transform.localPosition = new Vector2(_goFxProtected.transform.localPosition.x, _goFxProtected.transform.localPosition.y + 1.5f);
		
			ParticleScaleEdit pse = _goFxProtected.GetComponent<ParticleScaleEdit>();			
			// Shield particles scale with unit size: 1.2 for Large, 1 for Middle and 0.7 for
			// Small. Any other size keeps the pooled scale.
			if(pse != null)
			{
				if(_charCharacter._eUnitSize == eUnitSize.Large)
					pse.Init(1.2f);
				if(_charCharacter._eUnitSize == eUnitSize.Middle)
					pse.Init(1f);
				if(_charCharacter._eUnitSize == eUnitSize.Small)
					pse.Init(0.7f);
			}

			// Starts in its loop look; OffOneProtect switches it to the damage look when the
			// shield breaks.
			FXHealShield fhs = _goFxProtected.GetComponent<FXHealShield>();
			fhs._goLoop.SetActive(true);
			fhs._goDamage.SetActive(false);

			_oneProtect = ccData;
			ccData._isPlaying = true;
			// Expires after _time seconds. The tag uses this component's instance ID, so a new
			// shield or OffOneProtect can kill it.
			DOTween.Sequence()
				.InsertCallback(_oneProtect._time, () =>
				{ 
					OffOneProtect();
				})
				.SetId("OneProtect" + this.GetInstanceID());
			return;
		}
		else if(ccData._type == eCCType.DotHeal)
		{
			_dotHealData = ccData;
			ccData._isPlaying = true;
			// The tag must match the string used by ExitBuff and ExitCC to kill the coroutine, and
			// the loops kill themselves by the same tag when they finish.
			Timing.RunCoroutine(DotHeal(), "DotHeal" + _charCharacter._rNo + _charCharacter._teamTypeTemp);
			return;
		}
		else if(ccData._type == eCCType.Dot)
		{
			_dotData = ccData;
			ccData._isPlaying = true;
			Timing.RunCoroutine(Dot(), "Dot" + _charCharacter._rNo + _charCharacter._teamTypeTemp);
			return;
		}
		else if(ccData._type == eCCType.Bleeding)
		{
			_bleedingData = ccData;
			ccData._isPlaying = true;
			Timing.RunCoroutine(Bleeding(), "Bleeding" + _charCharacter._rNo + _charCharacter._teamTypeTemp);
			return;
		}
		else if(ccData._type == eCCType.Intoxication)
		{
			_intoxicationData = ccData;
			ccData._isPlaying = true;
			Timing.RunCoroutine(Intoxicate(), "Intoxication" + _charCharacter._rNo + _charCharacter._teamTypeTemp);
			return;
		}
		else if(ccData._type == eCCType.Slow)
		{
			_slowData = ccData;
			// The penalty is taken once here and given back when Slow ends or in ExitCC; for
			// example, a _value of 0.3 lowers _moveSpeedPer by 0.3 for the whole duration.
			_charCharacter._myStatsPer._moveSpeedPer -= _slowData._value;
			ccData._isPlaying = true;
			Timing.RunCoroutine(Slow(), "Slow" + _charCharacter._rNo + _charCharacter._teamTypeTemp);
			return;
		}
		else if(ccData._type == eCCType.SlowAttack)
		{
			_slowAttackData = ccData;
			_charCharacter._myStatsPer._attackSpeed -= _slowAttackData._value;
			ccData._isPlaying = true;
			Timing.RunCoroutine(SlowAttack(), "SlowAttack" + _charCharacter._rNo + _charCharacter._teamTypeTemp);
			return;
		}
		else if(ccData._type == eCCType.Haste)
		{
			_hasteData = ccData;
			// Haste uses _value2 for attack speed and _value for move speed; Haste() and ExitBuff
			// subtract these same two amounts.
			_charCharacter._myStatsPer._attackSpeed += _hasteData._value2;
			_charCharacter._myStatsPer._moveSpeedPer += _hasteData._value;
			ccData._isPlaying = true;
			if(_fxHaste == null)
			{
				_fxHaste = MNObjectPool.Instance.PopFromPool("FX_Haste_Loop");
				_fxHaste.GetComponent<ParticleScaleEdit>().Init(_charCharacter._centerPos.localScale.x);
				// Mirrored on the x axis for the enemy side.
				if(_charCharacter._teamTypeTemp == eTeamType.Enemy)
					_fxHaste.transform.localScale = new Vector3(-1f, 1f, 1f);
				else
					_fxHaste.transform.localScale = new Vector3(1f, 1f, 1f);

				// Parented to the center point when there is one, otherwise to the root; its world
				// position is then snapped to the root.
				if(_charCharacter._centerPos != null)
					_fxHaste.transform.SetParent(_charCharacter._centerPos);
				else
					_fxHaste.transform.SetParent(_charCharacter._transform);
				_fxHaste.transform.position = _charCharacter._transform.position;
			}
			Timing.RunCoroutine(Haste(), "Haste" + _charCharacter._rNo + _charCharacter._teamTypeTemp);
			return;
		}
		else if(ccData._type == eCCType.KnockBack)
		{
			// _curTime restarts from zero; KnockBack overwrites _time with a length based on the
			// distance.
			ccData._curTime = 0f;
			_charCharacter._knockBack = true;
			_charCharacter.SetAnimation(eState.Stun);
			// Pushed _value units against _direction; at x 10 with direction 1 and _value 2, the
			// landing point is x 8.
			_endPos = new Vector3(_charCharacter._transform.position.x + -(ccData._value * _charCharacter._direction), _charCharacter._transform.position.y, _charCharacter._transform.position.z);
			_knockBackData = ccData;
			ccData._isPlaying = true;
			Timing.RunCoroutine(KnockBack(), "KnockBack" + _charCharacter._rNo + _charCharacter._teamTypeTemp);
			return;
		}
		else if(ccData._type == eCCType.AirBorne)
		{
			ccData._curTime = 0f;

			// AirBorne shares the _knockBack flag, so the stun and knockback checks treat a lifted
			// unit as knocked back.
			_charCharacter._knockBack = true;
			_charCharacter.SetAnimation(eState.Stun);

			_AirBorneData = ccData;
			ccData._isPlaying = true;
			AirBorne();
			return;
		}
		else if(ccData._type == eCCType.Stun)
		{
			ccData._curTime = 0f;
			_charCharacter._stun = true;
			_charCharacter.SetAnimation(eState.Stun);
			_stunData = ccData;
			ccData._isPlaying = true;
			// The stun visuals below only appear when the character has a center point; the stun
			// itself runs either way.
			Timing.RunCoroutine(Stun(), "Stun" + _charCharacter._rNo + _charCharacter._teamTypeTemp);

			if(_charCharacter._centerPos != null)
			{
				if(_stunData._stunType == eStunType.Freezing)
				{
					// The freezing effect sits at the origin of the animation object and is scaled
					// 0.8, 1 or 1.3 by unit size.
					if(_charCharacter._myAnimation != null)
					{
						MGSound.instance.playEff("tws_sfx_magic_blizzard_03", 1f, false, -1f);
						_fxStun = MNObjectPool.Instance.PopFromPool("FX_Freezing");
						_fxStun.transform.SetParent(_charCharacter._myAnimation.transform);
						_fxStun.transform.localPosition = new Vector3(0f, 0f, 0f);

						if(_charCharacter._eUnitSize == eUnitSize.Small)
							_fxStun.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
						else if(_charCharacter._eUnitSize == eUnitSize.Middle)
							_fxStun.transform.localScale = new Vector3(1f, 1f, 1f);
						else if(_charCharacter._eUnitSize == eUnitSize.Large)
							_fxStun.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
					}						
				}
				else if(_stunData._stunType == eStunType.Lightning)
				{
					_fxStun = MNObjectPool.Instance.PopFromPool("FX_Stun");
					_fxStun.transform.position = _charCharacter._centerPos.position;
					_fxStun.transform.localScale = _charCharacter._centerPos.localScale;

					if(_charCharacter._centerPos != null)
						_fxStun.transform.SetParent(_charCharacter._centerPos);
					else
						_fxStun.transform.SetParent(_charCharacter._transform);

				}
				else if(_stunData._stunType == eStunType.Star)
				{
					_fxStun = MNObjectPool.Instance.PopFromPool("FX_StunStar");
					// Parented to the root first so the local position puts it at HP bar height,
					// then moved under the center point. SetParent keeps the world position by
					// default, so it stays at that height.
					_fxStun.transform.SetParent(_charCharacter._transform);

					if(_charCharacter._centerPos != null)
						_fxStun.transform.localScale = _charCharacter._centerPos.localScale;
					else
						_fxStun.transform.localScale =new Vector2(1f, 1f);
					_fxStun.transform.localPosition = new Vector2(0f, _charCharacter._hpBarPosY);

					_fxStun.transform.SetParent(_charCharacter._centerPos);
				}	
			}
			return;
		}
		else if(ccData._type == eCCType.BurningBuilding)
		{
			_burningBuildingData = ccData;
			ccData._isPlaying = true;
			Timing.RunCoroutine(BurningBuilding(), "BurningBuilding" + _charCharacter._rNo + _charCharacter._teamTypeTemp);
			return;
		}
		else if(ccData._type == eCCType.Seduction)
		{
			_seductionData = ccData;
			ccData._isPlaying = true;
			Timing.RunCoroutine(Seduction(), "Seduction" + _charCharacter._rNo + _charCharacter._teamTypeTemp);
			return;
		}
		#endregion
	}
	

	/// <summary>
	/// Counts _curTime up each frame until it reaches _time. The loop condition also ends it as
	/// soon as OffStun nulls _stunData from anywhere.
	/// </summary>
	private IEnumerator<float> Stun()
	{
		while(_stunData != null)
		{
			_stunData._curTime += Time.deltaTime;
			// Set again every frame while the timer runs.
			_charCharacter._stun = true;

			// The blue tint is applied only over an untinted white skeleton, so a different tint
			// already showing is not replaced.
			if(_stunData._stunType == eStunType.Freezing && _charCharacter._myAnimation != null && _charCharacter._myAnimation.skeleton.GetColor() == Color.white)
			{
				_charCharacter.SetSpineColor(new Color(0f/255f, 120f/255f, 255f/255f, 1f));
			}
			if(_stunData._curTime >= _stunData._time)
			{										
				// A frozen unit plays a shatter effect at its root when the stun ends, and its
				// color is reset to white.
				if(_stunData._stunType == eStunType.Freezing)
				{
					GameObject go = MNObjectPool.Instance.PopFromPool("FX_Freezing_Damege");
					go.transform.SetParent(_charCharacter._transform);
					go.transform.localPosition = new Vector3(0f, 0f, 0f);

					if(_charCharacter._eUnitSize == eUnitSize.Small)
						go.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
					else if(_charCharacter._eUnitSize == eUnitSize.Middle)
						go.transform.localScale = new Vector3(1f, 1f, 1f);
					else if(_charCharacter._eUnitSize == eUnitSize.Large)
						go.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);

					_charCharacter.SetSpineColor(Color.white);

				}

				if(_stunData != null && null != _stunData._sender)
				{
					_stunData._sender.ReleasedTargetsCC(_charCharacter, _stunData._type);
				}


				// OffStun nulls _stunData and kills this coroutine by tag, which ends the loop.
				OffStun();
			}
			yield return Timing.WaitForOneFrame;
		}
	}

	/// <summary>
	/// Lifts the unit for _time seconds. At the end it releases the sender, clears _knockBack, and
	/// returns to Move if the unit is alive and not stunned.
	/// </summary>
	private void AirBorne()
	{
		// While a BlackHole pull tween runs on this unit, no jump is made and only the end timer
		// is scheduled, leaving the pull as the only movement.
		if(DOTween.IsTweening("BlackHole" + _charCharacter._rNo + _charCharacter._teamTypeTemp))
		{
			DOTween.Sequence()
			.InsertCallback(_AirBorneData._time, () => 
			{
				if(_AirBorneData != null && null != _AirBorneData._sender)
				{
					_AirBorneData._sender.ReleasedTargetsCC(_charCharacter, _AirBorneData._type);
				}
				_charCharacter._knockBack = false;
				_AirBorneData = null;
				if(_charCharacter._myState != eState.Death && !_charCharacter._stun)
  {_charCharacter.SetAnimation(eState.Move);}
		});
		}
		else
		{
			// One jump in place with height _value over _time seconds, tagged so ExitCC can kill
			// it.
			_charCharacter._transform.DOJump(_charCharacter._transform.position, _AirBorneData._value, 1, _AirBorneData._time)
				.OnComplete(() =>
				{
					if(_AirBorneData != null && null != _AirBorneData._sender)
					{
						_AirBorneData._sender.ReleasedTargetsCC(_charCharacter, _AirBorneData._type);
					}
					_charCharacter._knockBack = false;
					_AirBorneData = null;
					if(_charCharacter._myState != eState.Death && !_charCharacter._stun)
      {_charCharacter.SetAnimation(eState.Move);}
			})
				.SetId("AirBorne" + _charCharacter._rNo + _charCharacter._teamTypeTemp);
		}
	}

	/// <summary>
	/// Moves the unit along an arc to _endPos. For a distance of 2, the arc center drops 2³ × 0.008
	/// = 0.064 below the midpoint, and the duration becomes 0.35 + 2 × 0.009 = 0.368 s.
	/// </summary>
	private IEnumerator<float> KnockBack()
	{
		Vector3 center = (_charCharacter._transform.position + _endPos) * 0.5f;
		float dist = Mathf.Abs(_charCharacter._transform.position.x - _endPos.x);
		center -= new Vector3(0f, Mathf.Pow(dist , 3) * 0.008f, 0f);
		// Start and end are offsets from the lowered center, so Slerp swings between them on a
		// curve instead of a straight line.
		Vector3 start = _charCharacter._transform.position - center;
		Vector3 end = _endPos - center;

		_knockBackData._time = 0.35f + (dist * 0.009f);

		while(true)
		{
			_charCharacter._knockBack = true;
			_knockBackData._curTime += Time.deltaTime;

			// Vector3.Slerp clamps per to at most 1, so the last frame lands exactly on _endPos.
			float per = _knockBackData._curTime / _knockBackData._time;
			Vector3 pos = Vector3.Slerp(start, end, per) + center;
			_charCharacter._transform.position = pos;
			if(_knockBackData._curTime >= _knockBackData._time)
			{
				if(_knockBackData != null && null != _knockBackData._sender)
				{
					_knockBackData._sender.ReleasedTargetsCC(_charCharacter, _knockBackData._type);
				}

				_charCharacter._knockBack = false;
				_knockBackData = null;
				// Ends this coroutine by its own tag once landed. The null _knockBackData lets
				// AddCC accept new effects again, since AddCC returns early while a knockback is
				// set.
				Timing.KillCoroutines("KnockBack" + _charCharacter._rNo + _charCharacter._teamTypeTemp);
				if(_charCharacter._myState != eState.Death && !_charCharacter._stun)
  {_charCharacter.SetAnimation(eState.Move);}
			}
			yield return Timing.DeltaTime;
		}
		
	}

	/// <summary>
	/// _time on the data counts down each frame, so when AddCC swaps in stronger slow data, this
	/// loop carries on with the new data's remaining time.
	/// </summary>
	private IEnumerator<float> Slow()
	{
		while(true)
		{
			_slowData._time -= Time.deltaTime;

			// The slow tint is put back whenever the skeleton shows plain white.
			if(_charCharacter._myAnimation != null && _charCharacter._myAnimation.skeleton.GetColor() == Color.white)
			{
				_charCharacter.SetSpineColor(MNColor.instance.GetColor(ColorType.Slow));		
			}
			
			if(_slowData._time <= 0f)
			{				
				if(_slowData != null && null != _slowData._sender)
				{
					_slowData._sender.ReleasedTargetsCC(_charCharacter, _slowData._type);
				}

				_charCharacter.SetSpineColor(Color.white);				
				// Gives back the _value of the data held now, which AddCC keeps equal to the
				// amount that was subtracted.
				_charCharacter._myStatsPer._moveSpeedPer += _slowData._value;
				_slowData = null;
				Timing.KillCoroutines("Slow" + _charCharacter._rNo + _charCharacter._teamTypeTemp);
				if(_charCharacter._myAnimation != null)
				{
					_charCharacter._myAnimation.timeScale = 1;
				}
				break;
			}
			yield return Timing.WaitForOneFrame;
		}
	}
	
	/// <summary>
	/// Counts the attack-slow data down each frame; at zero it releases the sender and gives back
	/// the attack-speed penalty.
	/// </summary>
	private IEnumerator<float> SlowAttack()
	{
		while(true)
		{
			_slowAttackData._time -= Time.deltaTime;
		
			if(_slowAttackData._time <= 0f)
			{
				if(_slowAttackData != null && null != _slowAttackData._sender)
				{
					_slowAttackData._sender.ReleasedTargetsCC(_charCharacter, _slowAttackData._type);
				}
			
				_charCharacter._myStatsPer._attackSpeed += _slowAttackData._value;
				_slowAttackData = null;
				Timing.KillCoroutines("SlowAttack" + _charCharacter._rNo + _charCharacter._teamTypeTemp);
				if(_charCharacter._myAnimation != null)
				{
					_charCharacter._myAnimation.timeScale = 1;
				}
				break;
			}
			yield return Timing.WaitForOneFrame;
		}
	}
	
	/// <summary>
	/// _time counts down the haste while _time2 fires DOHasteColor once per second; a _time of 3
	/// gives about three pulses.
	/// </summary>
	private IEnumerator<float> Haste()
	{
		while(true)
		{
			_hasteData._time -= Time.deltaTime;
			_hasteData._time2 += Time.deltaTime;

			if(_hasteData._time2 >= 1f)
			{
				_hasteData._time2 = 0f;
				_charCharacter.DOHasteColor();
			}

			if(_hasteData._time <= 0f)
			{
				_charCharacter.SetSpineColor(Color.white);				
				_charCharacter._myStatsPer._attackSpeed -= _hasteData._value2;
				_charCharacter._myStatsPer._moveSpeedPer -= _hasteData._value;
				if(_charCharacter._myAnimation != null)
				{
					_charCharacter._myAnimation.timeScale = 1;
				}
				// OffHaste returns the effect to the pool, nulls _hasteData and kills this
				// coroutine's tag.
				OffHaste();
				break;
			}
			yield return Timing.WaitForOneFrame;
		}
	}
	
	/// <summary>
	/// The first heal comes after one _time2 interval, and each later interval takes _time2 off
	/// _time and heals. With _time 5 and _time2 1, heals land at 1, 2, 3, 4 and 5 seconds, and the
	/// sixth check finds _time at 0 and stops.
	/// </summary>
	private IEnumerator<float> DotHeal()
	{
		yield return Timing.WaitForSeconds(_dotHealData._time2);
		while(_dotHealData != null)
		{
			if(_dotHealData == null)
			{	
				Timing.KillCoroutines("DotHeal" + _charCharacter._rNo + _charCharacter._teamTypeTemp);
				_dotHealData = null;
				break;
			}

			if(_dotHealData._time <= 0f)
			{		
				_dotHealData = null;
				Timing.KillCoroutines("DotHeal" + _charCharacter._rNo + _charCharacter._teamTypeTemp);
				break;
			}
			_dotHealData._time -= _dotHealData._time2;

			// The heal amount is truncated to an int.
			_charCharacter.BeHeal(null, (int)_dotHealData._value, "FX_Heal_Loop");
			yield return Timing.WaitForSeconds(_dotHealData._time2);
		}
	}
	
	/// <summary>
	/// Ticks once a second, hitting first and counting _time down after. With _time 3, hits land at
	/// 0, 1, 2 and 3 seconds, and the fourth tick finds _time at 0 and ends.
	/// </summary>
	private IEnumerator<float> Dot()
	{
		while(true)
		{
			// An int taken modulo 1 is 0, so a hit lands on every tick.
			if(((int)_dotData._time % 1) == 0)
				{_charCharacter.BeHit(null, _dotData, 0, "");}
			
			if(_dotData == null)
			{
				Timing.KillCoroutines("Dot" + _charCharacter._rNo + _charCharacter._teamTypeTemp);
			}
			else if(_dotData._time <= 0f)
			{
				if(_dotData != null && null != _dotData._sender)
				{
					_dotData._sender.ReleasedTargetsCC(_charCharacter, _dotData._type);
				}
				
				_dotData = null;
				Timing.KillCoroutines("Dot" + _charCharacter._rNo + _charCharacter._teamTypeTemp);
			}
			else
			{
				// When AddCC swaps in new data, the count continues from the new _time, because
				// this loop reads the field each tick.
				_dotData._time--;
				
			}
			yield return Timing.WaitForSeconds(1);
		}
	}

	/// <summary>
	/// Same one-second cycle as Dot, with a blood effect shown on living units.
	/// </summary>
	private IEnumerator<float> Bleeding()
	{
		while(true)
		{
			if(_bleedingData != null && (int)_bleedingData._time % 1 == 0)
			{			
				_charCharacter.BeHit(null, _bleedingData, 0, "");
				if(_charCharacter._myState != eState.Death)
				{
					GameObject go = MNObjectPool.Instance.PopFromPool("FX_Blood");
					go.transform.SetParent(_charCharacter._centerPos);
					// Placed 2.3 units above the center point; the child copies the center point's
					// scale to match the unit.
					go.transform.localPosition = new Vector3(0f, 2.3f, 0f);
					go.transform.GetChild(0).localScale = _charCharacter._centerPos.localScale;
				}
			}

			if(_bleedingData == null)
			{
				Timing.KillCoroutines("Bleeding" + _charCharacter._rNo + _charCharacter._teamTypeTemp);
			}
			else if(_bleedingData._time <= 0f)
			{
				if(_bleedingData != null && null != _bleedingData._sender)
				{
					_bleedingData._sender.ReleasedTargetsCC(_charCharacter, _bleedingData._type);
				}
				
				_bleedingData = null;
				Timing.KillCoroutines("Bleeding" + _charCharacter._rNo + _charCharacter._teamTypeTemp);
			}
			else
			{
				_bleedingData._time--;
				
			}
			yield return Timing.WaitForSeconds(1);
		}
	}


	/// <summary>
	/// The move-speed penalty actually applied by the running Intoxicate; it is given back when the
	/// effect ends or in ExitCC.
	/// </summary>
	private float _intoxicationVal2;
	/// <summary>
	/// Applies the tint and the move-speed penalty once, then runs the same one-second hit cycle as
	/// Dot with a poison effect.
	/// </summary>
	private IEnumerator<float> Intoxicate()
	{
		_charCharacter.SetSpineColor(MNColor.instance.GetColor(ColorType.Intoxication));		
		// The move-speed penalty is saved in _intoxicationVal2, because the data object may be
		// swapped for another Intoxication with a different _value2 while this is running. Only the
		// original amount is given back, here or by ExitCC.
		_charCharacter._myStatsPer._moveSpeedPer -= _intoxicationData._value2;
		_intoxicationVal2 = _intoxicationData._value2;

		while(true)
		{
			if(_intoxicationData != null && (int)_intoxicationData._time % 1 == 0)
			{			
				_charCharacter.BeHit(null, _intoxicationData, 0, "");
				if(_charCharacter._myState != eState.Death)
				{
					GameObject go = MNObjectPool.Instance.PopFromPool("FX_Poison");
					go.transform.SetParent(_charCharacter._centerPos);
					go.transform.localPosition = new Vector3(0f, 2.3f, 0f);
					go.transform.GetChild(0).localScale = _charCharacter._centerPos.localScale;
				}
			}

			// Reached when the field was nulled from outside. The saved penalty is given back, and
			// the tint is cleared only if it is still the intoxication color, so another effect's
			// tint stays.
			if(_intoxicationData == null)
			{
				_charCharacter._myStatsPer._moveSpeedPer += _intoxicationVal2;
				Color? c = _charCharacter.GetSpineColor();
				if(c != null)
				{
					if(c == MNColor.instance.GetColor(ColorType.Intoxication))
						_charCharacter.SetSpineColor(Color.white);
				}

				Timing.KillCoroutines("Intoxication" + _charCharacter._rNo + _charCharacter._teamTypeTemp);
			}
			else if(_intoxicationData._time <= 0f)
			{
				if(_intoxicationData != null && null != _intoxicationData._sender)
				{
					_intoxicationData._sender.ReleasedTargetsCC(_charCharacter, _intoxicationData._type);
				}

				_charCharacter._myStatsPer._moveSpeedPer += _intoxicationVal2;
				_intoxicationData = null;
				Color? c = _charCharacter.GetSpineColor();
				if(c != null)
				{
					if(c == MNColor.instance.GetColor(ColorType.Intoxication))
						_charCharacter.SetSpineColor(Color.white);
				}
				Timing.KillCoroutines("Intoxication" + _charCharacter._rNo + _charCharacter._teamTypeTemp);
			}
			else
			{
				_intoxicationData._time--;
			}
			yield return Timing.WaitForSeconds(1);
		}
	}


	/// <summary>
	/// One-second cycle like Dot; each hit also pops a burning effect at the unit's position
	/// without a parent.
	/// </summary>
	private IEnumerator<float> BurningBuilding()
	{
		while(true)
		{
			if(_burningBuildingData != null && (int)_burningBuildingData._time % 1 == 0)
			{			
				GameObject goEff = MNObjectPool.Instance.PopFromPool("FX_BurningBuilding");
				goEff.transform.position = _charCharacter._transform.position;
				_charCharacter.BeHit(null, _burningBuildingData, 0, "");				
			}

			if(_burningBuildingData == null)
			{
				Timing.KillCoroutines("BurningBuilding" + _charCharacter._rNo + _charCharacter._teamTypeTemp);
			}
			else if(_burningBuildingData._time <= 0f)
			{
				if(_burningBuildingData != null && null != _burningBuildingData._sender)
				{
					_burningBuildingData._sender.ReleasedTargetsCC(_charCharacter, _burningBuildingData._type);
				}
				

				_burningBuildingData = null;
				Timing.KillCoroutines("BurningBuilding" + _charCharacter._rNo + _charCharacter._teamTypeTemp);
			}
			else
			{
				_burningBuildingData._time--;
			}
			yield return Timing.WaitForSeconds(1);
		}
	}


	/// <summary>
	/// Start effect of the charm; it is returned to the pool when the charm ends or in ExitCC.
	/// </summary>
	private PushObject _sedStartObj;
	/// <summary>
	/// Attack and HP added by the charm, kept so that exactly these amounts are taken back.
	/// </summary>
	private int _buffAttack;
	private int _buffHp;
	private IEnumerator<float> Seduction()
	{
		GameObject goStartEffect = MNObjectPool.Instance.PopFromPool("FX_Succubus_skill_Damage_Loop");
		goStartEffect.transform.SetParent(_charCharacter.transform);
		goStartEffect.transform.localPosition = new Vector3(0f, _charCharacter._hpBarPosY + 0.8f, 0f);
		goStartEffect.transform.localScale = Vector3.one;
		_sedStartObj = goStartEffect.GetComponent<PushObject>();

		_buffAttack = 0;
		_buffHp = 0;
		
		// The bonuses are fractions with the remainder truncated: attack 100 with _value 0.5 adds
		// 50, and a _beforeHp of 400 with _value2 0.25 adds 100 to both hp and _beforeHp.
		if(_seductionData._value > 0f)
		{
			_buffAttack = (int) (_charCharacter._myStats.attack * _seductionData._value);
			_charCharacter._myStats.attack += _buffAttack;
		}

		if(_seductionData._value2 > 0f)
		{
			_buffHp = (int) (_charCharacter._beforeHp * _seductionData._value2);
			_charCharacter._myStats.hp += _buffHp;
			_charCharacter._beforeHp += _buffHp;
			_charCharacter.UpdateHp(true);
		}

		// Switches to the side opposite _originalTeam: a unit not on My becomes My, and a My unit
		// becomes Enemy.
		ChangeTeam(_originalTeam != eTeamType.My ? eTeamType.My : eTeamType.Enemy);

		_charCharacter.SetAnimation(eState.Move);


		float pastTime = 0f;
		bool bLoop = true;
		// Ends after _time seconds, or sooner when the sender dies or its _ccPig is set.
		while(bLoop)
		{
			pastTime += Timing.DeltaTime;
			if(pastTime > _seductionData._time)			
				bLoop = false;
			else if(null != _seductionData._sender && eState.Death == _seductionData._sender._myState)
				bLoop = false;
			else if(null != _seductionData._sender && null != _seductionData._sender._ccPig)
				bLoop = false;
			
			yield return Timing.DeltaTime;
		}
		
		if(_seductionData._value > 0f)
		{
			_charCharacter._myStats.attack -= _buffAttack;
		}

		if(_seductionData._value2 > 0f)
		{
			_charCharacter._myStats.hp -= _buffHp;
			_charCharacter._beforeHp -= _buffHp;
			// HP falls back by the bonus, so DeathCheck runs in case the unit must now die.
			_charCharacter.DeathCheck();
		}

		ChangeTeam(_originalTeam);
		if(eState.Death != _charCharacter._myState)
			_charCharacter.SetAnimation(eState.Move);

		if(_seductionData != null && null != _seductionData._sender)
		{
			_seductionData._sender.ReleasedTargetsCC(_charCharacter, _seductionData._type);
		}

		// Clears the character's pending-charm flag, swaps the loop effect for the end effect
		// above the HP bar.
		_charCharacter._reservedSeduction = false;
		_seductionData = null;

		_sedStartObj.PushObj();
		GameObject goEndEffect = MNObjectPool.Instance.PopFromPool("FX_Succubus_skill_Damage");
		goEndEffect.transform.SetParent(_charCharacter.transform);
		goEndEffect.transform.localPosition = new Vector3(0f, _charCharacter._hpBarPosY + 0.5f, 0f);
		goEndEffect.transform.localScale = Vector3.one;

	}

	public void AddCC(CCData ccData, bool photonEvent = false)
	{
		if(IsImmuneType(ccData._type))
			return;
		
		bool removeReserve = false;
		// Protection from _ccProtect or from the character's _protected blocks every type except
		// Haste, and death blocks every type.
		if(_charCharacter != null && _ccProtect && ccData._type != eCCType.Haste)
			removeReserve = true;
		
		if(_charCharacter != null && _charCharacter._protected && ccData._type != eCCType.Haste)
			removeReserve = true;

		if(_charCharacter._myState == eState.Death)
			removeReserve = true;

		// A blocked effect also takes the unit off the battle's _pigList.
		if(removeReserve)
		{
			if(MNBattle.instance._pigList.Contains(_charCharacter))
			{
				MNBattle.instance._pigList.Remove(_charCharacter);
			}
			return;
		}
		

		bool bAlreadyBuff = false;

		// MoveLock is a counter: _value is added now and subtracted after _time seconds. With a
		// _time of 0 it stays until ExitCC sets the counter to 0. Two locks of 1 make 2, and the
		// counter only returns to 0 when both expire.
		if(ccData._type == eCCType.MoveLock)
		{
			_charCharacter._moveLock += (int)ccData._value;
			if(_charCharacter != null && ccData._effectType == eCCEffectType.TornadoMoveLock)
			{
				GameObject go = MNObjectPool.Instance.PopFromPool("FX_Tornado_hit");
				go.transform.localScale = new Vector3(1f, 1f, 1f);
				if(_charCharacter._centerPos != null)
					go.transform.SetParent(_charCharacter._centerPos);
				else
					go.transform.SetParent(_charCharacter._transform);
				go.transform.localPosition = new Vector3(0f, 0f, 0f);
			}
			if(ccData._time != 0f)
			{
				DOTween.Sequence()
					.InsertCallback(ccData._time, () => 
					{
						_charCharacter._moveLock -= (int)ccData._value;
					}
				);
			}

			return;
		}
		else if(ccData._type == eCCType.BlackHole)
		{
			_charCharacter._moveLock += (int)ccData._value;
			// Only a positive pull schedules its unlock. If a pull tween is already running, the
			// unit is not moved again and only the unlock timer is added; otherwise DOMove takes
			// it to _vec3Value over _time and unlocks on arrival.
			if(ccData._value > 0)
			{
				if(DOTween.IsTweening("BlackHole" + _charCharacter._rNo + _charCharacter._teamTypeTemp))
				{
					DOTween.Sequence()
						.InsertCallback(ccData._time, () => 
						{
							_charCharacter._moveLock -= (int)ccData._value;
						}
					);
				}
				else
				{
					_charCharacter._transform.DOMove(ccData._vec3Value, ccData._time)
						.OnComplete(() =>
						{
							_charCharacter._moveLock -= (int)ccData._value;
						}
					)
						.SetId("BlackHole" + _charCharacter._rNo + _charCharacter._teamTypeTemp);
				}
			}
			
			return;
		}
		else if(ccData._type == eCCType.Pig)
		{
			// The pig effect is handed to a pooled CCPig object and is not tracked by this
			// component.
			GameObject go = MNObjectPool.Instance.PopFromPool("CCPig");
			go.GetComponent<CCPig>().HitPig(_charCharacter, ccData._time, ccData._value);
			_charCharacter.BeHitCC(ccData);		

			return;
		}		
		#region 일회성발동스킬들
		// A new shield breaks the old one first, then falls through to RunCC as a fresh shield.
		if(ccData._type == eCCType.OneProtect && _oneProtect != null)
		{
			OffOneProtect();
		}		
		#endregion
		#region 빌드업스킬들
		else if(ccData._type == eCCType.AirBorne && _AirBorneData != null)
		{ 
			bAlreadyBuff = true;
		}		
		else if(ccData._type == eCCType.DotHeal && _dotHealData != null)
		{
			// A heal over time is replaced only by one lasting at least as long as the time left;
			// the running coroutine then continues with the new data.
			if(_dotHealData._time <= ccData._time)
			{
				ccData._isPlaying = true;
				_dotHealData = ccData;
			}
			bAlreadyBuff = true;
		}
		else if(ccData._type == eCCType.Slow && _slowData != null)
		{
			// Only an equal or stronger slow replaces the current one. The old penalty is given
			// back and the new one taken, so 0.2 followed by 0.3 leaves a net -0.3. A weaker slow
			// is dropped.
			if(_slowData._value <= ccData._value)
			{
				if(null != _slowData._sender)
				{
					_slowData._sender.ReleasedTargetsCC(_charCharacter, eCCType.Slow);
				}
				_charCharacter._myStatsPer._moveSpeedPer += _slowData._value;
				_charCharacter._myStatsPer._moveSpeedPer -= ccData._value;
				ccData._isPlaying = true;	
				_slowData = ccData;
			}
			bAlreadyBuff = true;
		}
		else if(ccData._type == eCCType.SlowAttack && _slowAttackData != null)
		{
			// Same rule as Slow, applied to attack speed.
			if(_slowAttackData._value <= ccData._value)
			{
				_charCharacter._myStatsPer._attackSpeed += _slowAttackData._value;
				ccData._isPlaying = true;
				_slowAttackData = ccData;
				_charCharacter._myStatsPer._attackSpeed -= ccData._value;
			}
			bAlreadyBuff = true;
		}
		else if(ccData._type == eCCType.Haste && _hasteData != null)
		{
			// Hastes are compared by their move-speed _value; both old bonuses are removed before
			// the new ones are added.
			if(_hasteData._value <= ccData._value)
			{
				_charCharacter._myStatsPer._attackSpeed -= _hasteData._value2;
				_charCharacter._myStatsPer._moveSpeedPer -= _hasteData._value;
				ccData._isPlaying = true;
				_hasteData = ccData;
				_charCharacter._myStatsPer._attackSpeed += ccData._value2;
				_charCharacter._myStatsPer._moveSpeedPer += ccData._value;
			}
			bAlreadyBuff = true;
		}
		else if(ccData._type == eCCType.Dot && _dotData != null)
		{
			// Damage-over-time types always take the newest data, which restarts the count on the
			// coroutine already running.
			ccData._isPlaying = true;
			_dotData = ccData;
			bAlreadyBuff = true;
		}
		else if(ccData._type == eCCType.Bleeding && _bleedingData != null)
		{
			ccData._isPlaying = true;
			_bleedingData = ccData;
			bAlreadyBuff = true;
		}
		else if(ccData._type == eCCType.Intoxication && _intoxicationData != null)
		{
			ccData._isPlaying = true;
			_intoxicationData = ccData;
			bAlreadyBuff = true;
		}
		else if(ccData._type == eCCType.BurningBuilding && _burningBuildingData != null)
		{
			ccData._isPlaying = true;
			_burningBuildingData = ccData;
			bAlreadyBuff = true;
		}
		else if(ccData._type == eCCType.Stun && _stunData != null)
		{
			// A new stun ends the old one, effect included, and then runs fresh through RunCC.
			OffStun();
			bAlreadyBuff = false;
		}	
		else if(ccData._type == eCCType.Seduction)
		{
			// Only one charm can run at a time; a second one is marked not playing and dropped.
			if(_seductionData == null)
			{
				ccData._isPlaying = true;
				bAlreadyBuff = false;
			}
			else
			{
				ccData._isPlaying = false;
				bAlreadyBuff = true;
			}
		}
		#endregion

		// A knockback is refused while the unit is move-locked, and nothing new starts while a
		// knockback is in flight. Any merge above has already taken effect by this point.
		if(eCCType.KnockBack == ccData._type && 0 < _charCharacter._moveLock) return;
		if(_knockBackData != null) return;

		if(!bAlreadyBuff)
		{
			_charCharacter.BeHitCC(ccData);
			RunCC(ccData);			
		}
	}

	/// <summary>
	/// Ends only a slow, by zeroing its time so Slow gives back the penalty on its next frame.
	/// </summary>
	public void RemoveCC(eCCType type)
	{
		if(type == eCCType.Slow && _slowData != null)
		{
			_slowData._time= 0;
		}
	}


	/// <summary>
	/// Stops the helpful effects: haste, heal over time and shield. The haste bonuses are taken
	/// back here because OffHaste does not touch stats.
	/// </summary>
	public void ExitBuff()
	{
		Timing.KillCoroutines("Haste" + _charCharacter._rNo + _charCharacter._teamTypeTemp);
		Timing.KillCoroutines("DotHeal" + _charCharacter._rNo + _charCharacter._teamTypeTemp);
		if(_hasteData != null)
		{
			_charCharacter._myStatsPer._attackSpeed -= _hasteData._value2;
			_charCharacter._myStatsPer._moveSpeedPer -= _hasteData._value;
		}
		_dotHealData = null;
		_hasteData = null;
		OffHaste();
		OffOneProtect();
	}
	/// <summary>
	/// Stops every effect at once and puts the unit back in a neutral state. Stat penalties are
	/// returned only where they are still applied: slow and attack slow when marked playing, and
	/// intoxication by the saved amount.
	/// </summary>
	public void ExitCC(bool buffExit = true)
	{
		if(buffExit) ExitBuff();
		Timing.KillCoroutines("Slow" + _charCharacter._rNo + _charCharacter._teamTypeTemp);
		Timing.KillCoroutines("Dot" + _charCharacter._rNo + _charCharacter._teamTypeTemp);
		Timing.KillCoroutines("KnockBack" + _charCharacter._rNo + _charCharacter._teamTypeTemp);
		Timing.KillCoroutines("Bleeding" + _charCharacter._rNo + _charCharacter._teamTypeTemp);
		Timing.KillCoroutines("SlowAttack" + _charCharacter._rNo + _charCharacter._teamTypeTemp);
		Timing.KillCoroutines("Intoxication" + _charCharacter._rNo + _charCharacter._teamTypeTemp);
		Timing.KillCoroutines("BurningBuilding" + _charCharacter._rNo + _charCharacter._teamTypeTemp);
		Timing.KillCoroutines("Seduction" + _charCharacter._rNo + _charCharacter._teamTypeTemp);
		DOTween.Kill("BlackHole" + _charCharacter._rNo + _charCharacter._teamTypeTemp);
		DOTween.Kill("AirBorne" + _charCharacter._rNo + _charCharacter._teamTypeTemp);
		// Checked here, before the knockback field is cleared further down.
		if(_knockBackData != null && _charCharacter._myState != eState.Death && !_charCharacter._stun)
  {_charCharacter.SetAnimation(eState.Move);}

		if(_charCharacter != null)
		{
			_charCharacter._moveLock = 0;
			_charCharacter._knockBack = false;
			_charCharacter._reservedSeduction = false;
			_charCharacter.SetSpineColor(Color.white);
			if(_slowData != null && _slowData._isPlaying)
			{			
				_charCharacter._myStatsPer._moveSpeedPer += _slowData._value;
			}
			if(_slowAttackData != null && _slowAttackData._isPlaying)
			{
				_charCharacter._myStatsPer._attackSpeed += _slowAttackData._value;
			}
			if(_intoxicationData != null)
			{
				_charCharacter._myStatsPer._moveSpeedPer += _intoxicationVal2;
			}
			// A charm is undone as when it runs out: bonuses off, effect back, original team.
			if(_seductionData != null)
			{
				_charCharacter._myStats.attack -= _buffAttack;
				_charCharacter._myStats.hp -= _buffHp;
				_charCharacter._beforeHp -= _buffHp;
				_sedStartObj.PushObj();
				ChangeTeam(_originalTeam);
			}

			if(_charCharacter._myAnimation != null)
				_charCharacter._myAnimation.timeScale = 1;
		}		

		if(_stunData != null && null != _stunData._sender)
		{
			_stunData._sender.ReleasedTargetsCC(_charCharacter, _stunData._type);
		}
		if(_dotData != null && null != _dotData._sender)
		{
			_dotData._sender.ReleasedTargetsCC(_charCharacter, _dotData._type);
		}
		if(_knockBackData != null && null != _knockBackData._sender)
		{
			_knockBackData._sender.ReleasedTargetsCC(_charCharacter, _knockBackData._type);
		}
		if(_slowData != null && null != _slowData._sender)
		{
			_slowData._sender.ReleasedTargetsCC(_charCharacter, _slowData._type);
		}
		if(_bleedingData != null && null != _bleedingData._sender)
		{
			_bleedingData._sender.ReleasedTargetsCC(_charCharacter, _bleedingData._type);
		}
		if(_intoxicationData != null && null != _intoxicationData._sender)
		{
			_intoxicationData._sender.ReleasedTargetsCC(_charCharacter, _intoxicationData._type);
		}
		if(_burningBuildingData != null && null != _burningBuildingData._sender)
		{
			_burningBuildingData._sender.ReleasedTargetsCC(_charCharacter, _burningBuildingData._type);
		}
		if(_slowAttackData != null && null != _slowAttackData._sender)
		{
			_slowAttackData._sender.ReleasedTargetsCC(_charCharacter, _slowAttackData._type);
		}
		if(_AirBorneData != null && null != _AirBorneData._sender)
		{
			_AirBorneData._sender.ReleasedTargetsCC(_charCharacter, _AirBorneData._type);
		}
		if(_seductionData != null && null != _seductionData._sender)
		{
			_seductionData._sender.ReleasedTargetsCC(_charCharacter, _seductionData._type);
		}

		// OffStun runs before _stunData is nulled because it needs the stun type to pick the pool
		// for the effect.
		OffStun();
		_stunData = null;
		_dotData = null;
		_knockBackData = null;
		_slowData = null;
		_bleedingData = null;
		_intoxicationData = null;
		_burningBuildingData = null;
		_slowAttackData = null;
		_AirBorneData = null;
		_seductionData = null;
	}		

	/// <summary>
	/// Adds a type to the ignore list at most once.
	/// </summary>
	public void AddImmuneType(eCCType ccType)
	{
		if(IsImmuneType(ccType))		
			return;

		_immuneType.Add(ccType);
	}

	public void RemoveImmuneType(eCCType ccType)
	{
		if(!IsImmuneType(ccType))
			return;

		_immuneType.Remove(ccType);
	}

	/// <summary>
	/// Linear scan of the ignore list.
	/// </summary>
	public bool IsImmuneType(eCCType ccType)
	{
		for(int i=0; i<_immuneType.Count; ++i)
		{
			if(_immuneType[i] == ccType)
				return true;
		}

		return false;
	}


	/// <summary>
	/// Breaks the shield. It switches the effect to its damage look, schedules its return to the
	/// pool after 2 seconds, and plays a block or break sound. Then it clears _oneProtect and kills
	/// the expiry timer.
	/// </summary>
	public void OffOneProtect()
	{
		if(_charCharacter == null) return;

		if(_goFxProtected != null)
		{
			// Left empty when there is no shield data or component, and the effect is then
			// destroyed rather than pooled.
			string fxName = "";

			FXHealShield fxHealShield = _goFxProtected.GetComponent<FXHealShield>();
			if(fxHealShield != null && _oneProtect != null)
			{
				fxHealShield._goLoop.SetActive(false);
				fxHealShield._goDamage.SetActive(true);
				fxName = string.Format("FX_{0}_Shield_Loop", _oneProtect._effName);
			}

			DOTween.Sequence()
				.InsertCallback(2f, () =>
					{
						if(fxHealShield != null)
						{
							fxHealShield._goLoop.SetActive(false);
							fxHealShield._goDamage.SetActive(false);
						}
					
						// Reads the field when the callback fires, not the object that was showing
						// when the break began.
						if(_goFxProtected != null)
						{
							if(string.IsNullOrEmpty(fxName))
								Destroy(_goFxProtected);
							else
								MNObjectPool.Instance.PushToPool(fxName, _goFxProtected);
							_goFxProtected = null;
						}
					}
				)
				.SetId("OneProtectDestroyEff" + this.GetInstanceID());

			
			// An effect named exactly "Guard", compared ordinally, plays the block sound; every
			// other shield plays the break sound.
			if(_oneProtect != null && _oneProtect._effName.Equals("Guard", System.StringComparison.Ordinal))
				MGSound.instance.playEff("tws_sfx_human_guard_block", 1f, false, -1f);
			else
				MGSound.instance.playEff("tws_sfx_magic_shield_break", 1f, false, -1f);
		}
	
		_oneProtect = null;
		DOTween.Kill("OneProtect" + this.GetInstanceID());
	}

	/// <summary>
	/// Does nothing when there is no haste effect, and in that case _hasteData is left as it is.
	/// </summary>
	private void OffHaste()
	{
		if(_fxHaste != null)
		{
			Timing.KillCoroutines("Haste" + _charCharacter._rNo + _charCharacter._teamTypeTemp);
			MNObjectPool.Instance.PushToPool("FX_Haste_Loop", _fxHaste);
			_fxHaste = null;
			_hasteData = null;
		}
	}

	/// <summary>
	/// Can be called with no stun running; it still clears the character's _stun flag.
	/// </summary>
	private void OffStun()
	{
		Timing.KillCoroutines("Stun" + _charCharacter._rNo + _charCharacter._teamTypeTemp);

		if(_stunData != null && _fxStun != null)
		{
			if(_stunData._stunType == eStunType.Lightning)
			{
				MNObjectPool.Instance.PushToPool("FX_Stun", _fxStun);				
			}

			else if(_stunData._stunType == eStunType.Star)
			{
				MNObjectPool.Instance.PushToPool("FX_StunStar", _fxStun);				
			}

			else if(_stunData._stunType == eStunType.Freezing)
			{
				MNObjectPool.Instance.PushToPool("FX_Freezing", _fxStun);				
			}
		}

		if(_charCharacter != null)
		{
			_charCharacter._stun = false;
		}

		// Returns to Move only when a stun was active and the unit is alive and not knocked back.
		if(_stunData != null && _charCharacter._myState != eState.Death && !_charCharacter._knockBack)
  {_charCharacter.SetAnimation(eState.Move);}
		_stunData = null;
		_fxStun = null;
	}

	
	/// <summary>
	/// Set by InitCC; Seduction switches away from it and back.
	/// </summary>
	private eTeamType _originalTeam;
	/// <summary>
	/// Moves the unit between the battle's _myList and _enemyList. Only a living unit gets the
	/// Delay animation, the new _teamType and a place in the new list, while a dead one is only
	/// removed. Coroutine tags use _teamTypeTemp, which this method does not change.
	/// </summary>
	private void ChangeTeam(eTeamType toBeTeamType)
	{
		if(_charCharacter._myState != eState.Death)
		{
			_charCharacter.SetAnimation(eState.Delay);
			_charCharacter._teamType = toBeTeamType;
		}

		if(toBeTeamType == eTeamType.My)
		{
			MNBattle.instance._enemyList.Remove(_charCharacter);
			if(_charCharacter._myState != eState.Death)
				MNBattle.instance._myList.Add(_charCharacter);
		}
		else if(toBeTeamType == eTeamType.Enemy)
		{
			MNBattle.instance._myList.Remove(_charCharacter);
			if(_charCharacter._myState != eState.Death)
				MNBattle.instance._enemyList.Add(_charCharacter);
		}
	}

}
