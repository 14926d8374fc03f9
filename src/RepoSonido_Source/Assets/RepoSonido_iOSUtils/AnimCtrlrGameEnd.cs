/*
 * Plays an end-of-game celebration that is synchronised to the game-end music: PrepereCeleb0
 * copies grade, streak and star results from the game-end panel into fields, then starts
 * DoCelebracion. That coroutine waits until the audio source holds the player's game-end clip,
 * turns the playback time into a 0–1 fraction each frame and evaluates animation curves into the
 * emission rate, size, speed and colour of up to nine particle systems. Which systems run is
 * chosen by celebLevel, starCeleb and gradoStar. Optionally a row of UI elements is scaled from a
 * precomputed spectrum (rtimes/rspectrum, loaded from a text file) while images fade. Orientation
 * and a touch-zoom factor place the particle parent; OnEnable and OnDisable hide every particle
 * system.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AnimCtrlrGameEnd : MonoBehaviour {

	public naveCtrlr player;
	public PnlGameEndCtrlr gec;
	public RepoSprite repoSprites;

	/// <summary>
	/// When simulaGrado is set, PrepereCeleb0 uses sGrado instead of the panel's grade, so a chosen
	/// grade can be previewed.
	/// </summary>
	public bool simulaGrado;
	public int sGrado;

	/// <summary>
	/// Copied from the game-end panel by PrepereCeleb0 and read by DoCelebracion; set them before
	/// the coroutine starts.
	/// </summary>
	public int dcGrado;
	public int dcCto;
	public int celebLevel; // cambio de grados
	public int starCeleb; // a,b,c en racha
	public Color starCelebColor;
	public int gradoStar; // a,b,c a +30, a +50 y
	public Color gradoStarColor;

	[Space(10)]
	public AudioSource audiosource;
	/// <summary>
	/// File name without extension; LoadSpectrumFromDisk looks for it under Application.dataPath
	/// with ".txt" appended.
	/// </summary>
	public string nameOnDisk = "spctrmGameEnd50";
	/// <summary>
	/// Parallel arrays: rtimes[k] is the clip time in seconds where slot k starts and rspectrum[k]
	/// is its scale value. The slot searches expect rtimes in ascending order.
	/// </summary>
	public float[] rtimes;
	public float[] rspectrum;

	[Space(20)]
	public RectTransform animTarget;
	/// <summary>
	/// Slot offset added to the found slot before the value is read; it is clamped to the array
	/// ends.
	/// </summary>
	public int desfaseAnimAudio;

	[Space(10)]
	public float pauseRestart ;
	[Space(20)]
	public GameObject psParent;

	[Space(20)]
	public ParticleSystem ps0;
	public float ps0_rate_base = 0.1f;
	public AnimationCurve ac0_rate;
	public float ps0_speed_baseMax = 6f;
	public AnimationCurve ac0_speed;

	[Space(20)]
	public ParticleSystem ps1;
	public float ps1_rate_base = 25f;
	public AnimationCurve ac1_rate;
	public float ps1_size_base = 0.15f;
	public float ps1_size_base_max = 0.25f;
	public AnimationCurve ac1_size;

	[Space(20)]
	public ParticleSystem ps2;
	public float ps2_rate_base = 25f;
	public AnimationCurve ac2_rate;
	public float ps2_size_base = 0.15f;
	public float ps2_size_base_max = 0.25f;
	public float ps2_size_mult = 1.5f;
	public AnimationCurve ac2_size;

	[Space(20)]
	public ParticleSystem ps3i;
	public ParticleSystem ps3d;
	public float ps3_rate_base = 5f;
	public float ps3_rate_max = 25f;
	public AnimationCurve ac3_rate;
	public float ps3_size_base = 1f;
	public float ps3_size_base_max = 2f;
	public float ps3_size_mult = 1.2f;
	public AnimationCurve ac3_size;

	[Space(20)]
	public ParticleSystem ps4a;
	public float ps4a_rate_base = 6f;
	public float ps4a_rate_max = 10f;
	public AnimationCurve ac4a_rate;
	public float ps4a_size_base = 10f;
	public float ps4a_size_base_max = 15f;
	public float ps4a_size_mult = 1.5f;
	public AnimationCurve ac4a_size;
	public bool ps4a_animAlfa = false;
	public AnimationCurve ac4a_alfa;
	public Color ac4a_col1 = Color.white;
	public Color ac4a_col2 = Color.white;

	[Space(20)]
	public ParticleSystem ps4b;
	public float ps4b_rate_base = 25f;
	public float ps4b_size_base = 0.15f;
	public float ps4b_size_base_max = 0.25f;
	public Material[] ps4bMats;
	public V2i[] ps4bMatsTiles;
	public AnimationCurve ac4b_rate;
	public AnimationCurve ac4b_size;

	[Space(20)]
	public ParticleSystem psSa;
	public float psSa_rate_base = 25f;
	public float psSa_size_base = 0.15f;
	public float psSa_size_base_max = 0.25f;
	public AnimationCurve acSa_rate;
	public AnimationCurve acSa_size;

	[Space(20)]
	public ParticleSystem psSb;
	public float psSb_rate_base = 10f;
	public float psSb_speed_base = 3f;
	public Color psSb_col1 = Color.white;
	public Color psSb_col2 = Color.white;
	public Color psSb_col3 = Color.white;
	public AnimationCurve acSb_rate;
	public AnimationCurve acSb_speed;

	[Space(10)]
	public bool quecos;
	public RectTransform panelQuecos;
	public AnimationCurve fadeCelebCurve;
	[Space(20)]
	public int desfaseArrayAudio1 = 1;
	public int desfaseArrayAudioResto = -1;
	public RectTransform[] animArrayTarget;

	[Space(20)]
	public Image[] fadeImgs;
	public AnimationCurve fadeCurve;
	public float fadeTime = 1f;
	public Color fadeFrom;
	public Color fadeTo;

	[Space(20)]
	public Vector3 posicPS0_horz = new Vector3(512,300,-470);
	public Vector3 posicPS0_vert = new Vector3(512,300,-450);

	public float quecosPosY_vert = 110;
	public Vector3 quecosScale_vert = new Vector3(1f,1f,1f);
	public float quecosPosY_hor = 90;
	public Vector3 quecosScale_hor = new Vector3(0.7f,0.7f,1);

	public float maxZ_hor = -490f;
	public float minZ_hor = -420f;
	public float maxZ_ver = -480f;
	public float minZ_ver = -410f;
	/// <summary>
	/// Zoom factor from 0 to 1, used as the Lerp fraction between minZ and maxZ.
	/// </summary>
	public float lastTouchZoom = 0.65f;

	#region edCelebrate
	/// <summary>
	/// Also listed in the inspector context menu. Example: panel cGrado 4 gives dcGrado 5 unless
	/// simulaGrado is set.
	/// </summary>
	[ContextMenu("Prepere Celeb 0")]
	public void PrepereCeleb0(){

		dcGrado = simulaGrado ? sGrado : gec.cGrado+1; //1-15
		dcCto = gec.cCto; // 0-2

		celebLevel = gec.scGradesNews; // 0-5
		starCeleb = gec.scStar; // 0-3
		gradoStar = gec.scGradoStar; //  0-5

		if(starCeleb > 0){
			// Star value 1 maps to the C colour, 2 to B, and 3 or higher to A.
			starCelebColor = (starCeleb == 1) ? repoSprites.colorGradoStarC : 
				(starCeleb == 2) ? repoSprites.colorGradoStarB : repoSprites.colorGradoStarA;
		}
		if(gradoStar > 0){
			gradoStarColor = (gradoStar == 1) ? repoSprites.colorGradoStarC : 
				(gradoStar == 2) ? repoSprites.colorGradoStarB : repoSprites.colorGradoStarA;
		}

		PrepareQuecos(quecos);
		// Stops any earlier celebration loop first, so two coroutines never write to the same
		// particle systems.
		StopAllCoroutines();
		StartCoroutine(DoCelebracion());
	}

	IEnumerator DoCelebracion(){

		int rr = rspectrum.Length;
		int kl = fadeImgs.Length;
		Vector3[] rtsOrig = new Vector3[kl];
		// Base scale of 1 for each element; the spectrum value multiplies it. The array is sized
		// by fadeImgs but indexed in step with animArrayTarget.
		for(int z=0;z<kl;z++) rtsOrig[z] = new Vector3(1f,1f,1f);

		// par0
		GameObject ps0_go = ps0.gameObject;
		ParticleSystem.EmissionModule ps0_em = ps0.emission;
		ParticleSystem.MainModule ps0_mm = ps0.main;

		// calcs par1 significativas
		float spf = 0f;
		// Turns the grade into tier spf from 0 to 4. Example: dcGrado 8 gives spf 2, so ps1size =
		// 0.15 + (0.25 - 0.15) * 2 / 4 = 0.2.
		if(dcGrado < 3){
			spf = 0f;
		}else if(dcGrado < 7){
			spf = 1f;
		}else if(dcGrado < 10){
			spf = 2f;
		}else if(dcGrado < 13){
			spf = 3f;
		}else{
			spf = 4;
		}

		// par1
		GameObject ps1_go = ps1.gameObject;
		ParticleSystem.EmissionModule ps1_em = ps1.emission;
		ParticleSystem.MainModule ps1_mm = ps1.main;
		float ps1size = ps1_size_base + ((ps1_size_base_max - ps1_size_base) * spf / 4f);

		// par2
		GameObject ps2_go = ps2.gameObject;
		ParticleSystem.EmissionModule ps2_em = ps2.emission;
		ParticleSystem.MainModule ps2_mm = ps2.main;
		float ps2size = ps2_size_base + ((ps2_size_base_max - ps2_size_base) * spf / 4f);

		// par3
		GameObject ps3i_go = ps3i.gameObject;
		ParticleSystem.EmissionModule ps3i_em = ps3i.emission;
		ParticleSystem.MainModule ps3i_mm = ps3i.main;
		GameObject ps3d_go = ps3d.gameObject;
		ParticleSystem.EmissionModule ps3d_em = ps3d.emission;
		ParticleSystem.MainModule ps3d_mm = ps3d.main;
		float ps3size = ps3_size_base + ((ps3_size_base_max - ps3_size_base) * spf / 4f);

		// par4
		GameObject ps4a_go = ps4a.gameObject;
		ParticleSystem.EmissionModule ps4a_em = ps4a.emission;
		ParticleSystem.MainModule ps4a_mm = ps4a.main;
		float ps4asize = ps4a_size_base + ((ps4a_size_base_max - ps4a_size_base) * spf / 4f);
		GameObject ps4b_go = ps4b.gameObject;
		ParticleSystem.EmissionModule ps4b_em = ps4b.emission;
		ParticleSystem.MainModule ps4b_mm = ps4b.main;
		float ps4bsize = ps4b_size_base + ((ps4b_size_base_max - ps4b_size_base) * spf / 4f);
		// The bounds checks keep an out-of-range dcCto from indexing the material or tile arrays;
		// in that case ps4b keeps its current material.
		if(celebLevel >= 5 && dcCto >= 0 && dcCto < ps4bMats.Length && dcCto < ps4bMatsTiles.Length){
			ps4b.GetComponent<ParticleSystemRenderer>().material = ps4bMats[dcCto];
			var tsaMod = ps4b.textureSheetAnimation;
			// Field i of V2i is used as the tile column count and field f as the row count of the
			// texture sheet.
			tsaMod.numTilesX = ps4bMatsTiles[dcCto].i;
			tsaMod.numTilesY = ps4bMatsTiles[dcCto].f;
		}

		// parSa
		GameObject psSa_go = psSa.gameObject;
		ParticleSystem.EmissionModule psSa_em = psSa.emission;
		ParticleSystem.MainModule psSa_mm = psSa.main;
		float psSasize = psSa_size_base + ((psSa_size_base_max - psSa_size_base) * spf / 4f);

		// parSb
		GameObject psSb_go = psSb.gameObject;
		ParticleSystem.EmissionModule psSb_em = psSb.emission;
		ParticleSystem.MainModule psSb_mm = psSb.main;
		ParticleSystem.LimitVelocityOverLifetimeModule psSb_lv = psSb.limitVelocityOverLifetime;

		// Sets the ps Sb start colour from the streak stars. The block after it runs later, so
		// gradoStar overrides this colour when celebLevel is at least 3.
		if(starCeleb > 0){
			if(starCeleb == 1){
				psSb_mm.startColor = psSb_col1;
			}else if(starCeleb == 2){
				psSb_mm.startColor = psSb_col2;
			}else if(starCeleb == 3){
				psSb_mm.startColor = psSb_col3;
			}
		}

		if(gradoStar > 0 && celebLevel >= 3){
			if(gradoStar == 1){
				psSb_mm.startColor = psSb_col1;
			}else if(gradoStar == 2){
				psSb_mm.startColor = psSb_col2;
			}else if(gradoStar == 3){
				psSb_mm.startColor = psSb_col3;
			}
		}



		// Polls every frame until the audio source has switched to the player's game-end clip;
		// nothing before this point depends on the audio.
		while(audiosource.clip != player.gameEnd)
			yield return new WaitForSeconds (0f);

		float rdur = audiosource.clip.length;
		float clipTime = audiosource.time;
		float lastClipTime = 0f;
		// One pass per playback of the clip; the loop never ends by itself, so the celebration
		// lasts until the coroutines are stopped.
		while (true) {

			clipTime = 0f;
			lastClipTime = 0f;
			float elapsedTime = 0f;

			// The -1 sentinels make the first computed value differ from the stored one, so it is
			// always written on the first frame.
			float lastRate = -1f;
			float lastSpeed = -1f;
			float lastFade = -1f;
			int lastSlot = -1;
			int ixSlot = -1;

			float ps1_lastRate = -1f;
			float ps2_lastRate = -1f;
			float ps3_lastRate = -1f;
			float ps3rate = 0f;
			float ps4a_lastRate = -1f;
			float ps4b_lastRate = -1f;
			float ps4a_rate = 0f;

			Color ps4a_colorMin = ac4a_col1;
			Color ps4a_colorMax = ac4a_col2;

			float psSa_lastRate = -1f;
			float psSa_lastSize = -1f;
			float psSb_lastRate = -1f;
			float psSb_lastSpeed = -1f;

			// par0
			ps0_go.SetActive(false);
			// Example: curve value 1, base 0.1 and dcGrado 10 give 1 particle per second.
			ps0_em.rateOverTime = ac0_rate.Evaluate(0f) * ps0_rate_base * dcGrado;
			float ps0_speed = ac0_speed.Evaluate(0f) + spf;
			// Capped so higher grade tiers cannot push the start speed past ps0_speed_baseMax.
			if(ps0_speed > ps0_speed_baseMax) ps0_speed = ps0_speed_baseMax;
			ps0_mm.startSpeed = ps0_speed;
			ps0_go.SetActive(true);

			// par1
			if(celebLevel >= 1){
				ps1_go.SetActive(false);
				// Float division keeps fractions. Example: dcGrado 6 gives a factor of 3; dcGrado
				// 1 gives 1.33.
				ps1_em.rateOverTime = ac1_rate.Evaluate(0f) * ps1_rate_base * (1f + dcGrado / 3f);
				float size1 = ac1_size.Evaluate(0f) * ps1size;
				ps1_mm.startSize = Random.Range(size1 * 0.5f, size1 * 1.5f);
				ps1_go.SetActive(true);
			}

			// par2
			if(celebLevel >= 2){
				ps2_go.SetActive(false);
				ps2_em.rateOverTime = ac2_rate.Evaluate(0f) * ps2_rate_base * (1f + dcGrado / 10f);
				float size2 = ac2_size.Evaluate(0f) * ps2size;
				ps2_mm.startSize = Random.Range(size2, size2 * ps2_size_mult);
				ps2_go.SetActive(true);
			}

			// par3
			if(celebLevel >= 3){
				ps3i_go.SetActive(false);
				ps3d_go.SetActive(false);
				// Linear in the grade over 16 steps. Example: dcGrado 8 gives 5 + 8 * (25 - 5) /
				// 16 = 15.
				ps3rate = ps3_rate_base + (dcGrado * (ps3_rate_max - ps3_rate_base) / 16f);
				ps3i_em.rateOverTime = ac3_rate.Evaluate(0f) * ps3rate;
				ps3d_em.rateOverTime = ac3_rate.Evaluate(0f) * ps3rate;
				float size3 = ac3_size.Evaluate(0f) * ps3size;
				ps3i_mm.startSize = Random.Range(size3, size3 * ps3_size_mult);
				ps3d_mm.startSize = Random.Range(size3, size3 * ps3_size_mult);
				ps3i_go.SetActive(true);
				ps3d_go.SetActive(true);
			}

			// par4
			if(celebLevel >= 5){
				ps4a_go.SetActive(false);
				ps4a_rate = ps4a_rate_base + (dcGrado * (ps4a_rate_max - ps4a_rate_base) / 16f);
				ps4a_em.rateOverTime = ac4a_rate.Evaluate(0f) * ps4a_rate;
				float size4 = ac4a_size.Evaluate(0f) * ps4asize;
				ps4a_mm.startSize = Random.Range(size4, size4 * ps4a_size_mult);
				if(ps4a_animAlfa){
					float alfa = ac4a_alfa.Evaluate(0f);
					ps4a_colorMax.a = alfa;
					 ps4a_mm.startColor = Color.Lerp(ps4a_colorMin, ps4a_colorMax, Random.Range(0f, 1f));
				}
				ps4a_go.SetActive(true);
			}
			if(celebLevel >= 5){
				ps4b_go.SetActive(false);
				ps4b_em.rateOverTime = ac4b_rate.Evaluate(0f) * ps4b_rate_base * (1f + dcGrado / 3f);
				float size4 = ac4b_size.Evaluate(0f) * ps4bsize;
				ps4b_mm.startSize = Random.Range(size4 * 0.5f, size4 * 1.5f);
				ps4b_go.SetActive(true);
			}

			// parSa
			if(gradoStar > 0){
				psSa_go.SetActive(false);
				psSa_em.rateOverTime = acSa_rate.Evaluate(0f) * psSa_rate_base * (1f + dcGrado / 3f);
				float sizeSa = acSa_size.Evaluate(0f) * psSasize;
				psSa_mm.startSize = Random.Range(sizeSa * 0.5f, sizeSa * 1.5f);
				psSa_go.SetActive(true);
			}

			// parSb
			if( (starCeleb > 0) || (gradoStar > 0 && celebLevel >= 3) ){
				psSb_go.SetActive(false);
				psSb_em.rateOverTime = acSb_rate.Evaluate(0f) * psSb_rate_base;
				float speedSb = acSb_speed.Evaluate(0f) * psSb_speed_base;
				psSb_lv.limit = speedSb;
				psSb_go.SetActive(true);
			}

			// Waits while the reported time is past the clip length before the per-frame loop
			// starts.
			while(audiosource.time > rdur)
				yield return new WaitForSeconds (0f);

			// Per-frame loop for one playback. It leaves when the time exceeds rdur or goes
			// backwards, which happens when the clip loops or restarts.
			while (clipTime <= rdur) {

				clipTime = audiosource.time;
				if(clipTime < lastClipTime) break;
				lastClipTime = clipTime;
				// Fraction of the clip played, from 0 to 1, used as the time for every curve
				// below.
				elapsedTime = clipTime / rdur;

				// par0
				float aRate = ac0_rate.Evaluate(elapsedTime) * ps0_rate_base * dcGrado;
				// Rates are only written when the curve value changes, which avoids a module write
				// every frame.
				if(aRate != lastRate){
					lastRate = aRate;
					ps0_em.rateOverTime = aRate;
				}
				float aSpeed = ac0_speed.Evaluate(elapsedTime) + spf;
				if(aSpeed > ps0_speed_baseMax) aSpeed = ps0_speed_baseMax;
				if(aSpeed != lastSpeed){
					lastSpeed = aSpeed;
					// The start speed is drawn at random between aSpeed and aSpeed + 1 each time
					// the curve value changes.
					ps0_mm.startSpeed = Random.Range(aSpeed, aSpeed + 1f);
				}

				// par1
				if(celebLevel >= 1){
					aRate = ac1_rate.Evaluate(elapsedTime) * ps1_rate_base * (1f + dcGrado / 3f);
					if(aRate != ps1_lastRate){
						ps1_lastRate = aRate;
						ps1_em.rateOverTime = aRate;
					}
					float aSize1 = ac1_size.Evaluate(elapsedTime) * ps1size;
					// Sizes are drawn again every frame, from 0.5 to 1.5 times the curve-scaled
					// size.
					ps1_mm.startSize = Random.Range(aSize1 * 0.5f, aSize1 * 1.5f);
				}

				// par2
				if(celebLevel >= 2){
					aRate = ac2_rate.Evaluate(elapsedTime) * ps2_rate_base * (1f + dcGrado / 10f);
					if(aRate != ps2_lastRate){
						ps2_lastRate = aRate;
						ps2_em.rateOverTime = aRate;
					}
					float aSize2 = ac2_size.Evaluate(elapsedTime) * ps2size;
					ps2_mm.startSize = Random.Range(aSize2, aSize2 * ps2_size_mult);
				}
					
				// par3
				if(celebLevel >= 3){
					aRate = ac3_rate.Evaluate(elapsedTime) * ps3rate;
					if(aRate != ps3_lastRate){
						ps3_lastRate = aRate;
						ps3i_em.rateOverTime = aRate;
						ps3d_em.rateOverTime = aRate;
					}
					float aSize3 = ac3_size.Evaluate(elapsedTime) * ps3size;
					// One random draw is shared so both ps3 systems emit particles of the same
					// size.
					float aSize3i = Random.Range(aSize3, aSize3 * ps3_size_mult);
					ps3i_mm.startSize = aSize3i;
					ps3d_mm.startSize = aSize3i;
				}

				// par4
				if(celebLevel >= 5){
					aRate = ac4a_rate.Evaluate(elapsedTime) * ps4a_rate;
					if(aRate != ps4a_lastRate){
						ps4a_lastRate = aRate;
						ps4a_em.rateOverTime = aRate;
					}
					float aSize4 = ac4a_size.Evaluate(elapsedTime) * ps4asize;
					ps4a_mm.startSize = Random.Range(aSize4, aSize4 * ps4a_size_mult);
					if(ps4a_animAlfa){
						float alfa = ac4a_alfa.Evaluate(elapsedTime);
						ps4a_colorMax.a = alfa;
						ps4a_mm.startColor = Color.Lerp(ps4a_colorMin, ps4a_colorMax, Random.Range(0f, 1f));
					}
				}
				if(celebLevel >= 5){
					// During playback this multiplier uses dcCto (0–2), giving 1 to about 1.67,
					// while the time-0 setup above uses dcGrado.
					aRate = ac4b_rate.Evaluate(elapsedTime) * ps4b_rate_base * (1f + dcCto / 3f);
					if(aRate != ps4b_lastRate){
						ps4b_lastRate = aRate;
						ps4b_em.rateOverTime = aRate;
					}
					float aSize4 = ac4b_size.Evaluate(elapsedTime) * ps4bsize;
					ps4b_mm.startSize = Random.Range(aSize4 * 0.5f, aSize4 * 1.5f);
				}

				// parSa
				if(gradoStar > 0){
					aRate = acSa_rate.Evaluate(elapsedTime) * psSa_rate_base * (1f + dcGrado / 3f);
					if(aRate != psSa_lastRate){
						psSa_lastRate = aRate;
						psSa_em.rateOverTime = aRate;
					}
					float aSizeSa = acSa_size.Evaluate(elapsedTime) * psSasize;
					// Unlike the other systems, ps Sa only draws a new random size when the curve
					// value changes.
					if(aSizeSa != psSa_lastSize){
						psSa_lastSize = aSizeSa;
						psSa_mm.startSize = Random.Range(aSizeSa * 0.5f, aSizeSa * 1.5f);
					}
				}

				// parSb
				if((starCeleb > 0) || (gradoStar > 0 && celebLevel >= 3) ){
					aRate = acSb_rate.Evaluate(elapsedTime) * psSb_rate_base;
					if(aRate != psSb_lastRate){
						psSb_lastRate = aRate;
						psSb_em.rateOverTime = aRate;
					}
					float aSpeedSb = acSb_speed.Evaluate(elapsedTime) * psSb_speed_base;
					if(aSpeedSb != psSb_lastSpeed){
						psSb_lastSpeed = aSpeedSb;
						psSb_lv.limit = aSpeedSb;
					}
				}

				// Quecos
				if(quecos){
					// Blends every fade image between fadeFrom and fadeTo by the curve value at
					// the current clip fraction.
					float aFade = fadeCelebCurve.Evaluate(clipTime / rdur);
					if(aFade != lastFade){
						lastFade = aFade;
						for(int z=0;z<kl;z++){
							fadeImgs[z].color = Color.Lerp(fadeFrom, fadeTo, aFade);
						}
					}
					// ixSlot persists across frames, so the search resumes from the last slot;
					// wrap lets it search back from the start after the clip loops.
					GetAnimValue(clipTime, rtimes, rspectrum, desfaseArrayAudio1, ref ixSlot, true);
					if(ixSlot != lastSlot){
						lastSlot = ixSlot;

						float timeScalePct = 0f;

						// The fraction into the current slot is taken once, on entering the slot.
						// Example: slot starts at 2.0 s, next at 2.5 s, clipTime 2.1 gives 0.2.
						// The last slot gets 0.
						if(lastSlot < rr-1){
							float tportset = clipTime - rtimes[lastSlot];
							float spandur = rtimes[lastSlot+1] - rtimes[lastSlot];
							timeScalePct = (spandur != 0f) ? tportset / spandur : 0f;
						}

						for(int z=0;z<kl;z++){
							// Each element lags or leads by z times the offset; both indices are
							// clamped so elements near the ends repeat the first or last value.
							int ixAnim = lastSlot + (z * desfaseArrayAudioResto);
							if(ixAnim < 0) ixAnim = 0;
							if(ixAnim >= rr) ixAnim = rr-1;
							int ixAnim2 = ixAnim + 1;
							if(ixAnim2 < 0) ixAnim2 = 0;
							if(ixAnim2 >= rr) ixAnim2 = rr-1;
							Vector3 v = rtsOrig[z];
							// Linear blend between two neighbouring spectrum values. Example: 0.8
							// and 1.2 at fraction 0.2 give 0.88.
							float bSpect = rspectrum[ixAnim] + (timeScalePct * (rspectrum[ixAnim2] - rspectrum[ixAnim]));
							v.x *= bSpect;
							// y copies x so the element scales evenly in the plane; z keeps its
							// base value.
							v.y = v.x;
							animArrayTarget[z].localScale = v;
						}

					}
				}

				yield return new WaitForSeconds (0f);
			}

			// Resets the fade images to fadeFrom before the pause, so each pass starts unfaded.
			if(quecos){
				for(int z=0; z<animArrayTarget.Length; z++){
					fadeImgs[z].color = fadeFrom;
				}
			}

			yield return new WaitForSeconds (pauseRestart);

		}
	}

	/// <summary>
	/// Returns 0 when there is no source, no clip or a zero-length clip. Otherwise it finds by
	/// linear scan the slot whose interval [times[z], times[z+1]) holds the playback time.
	/// </summary>
	public float GetAnimValueFromSource(AudioSource audioSource, float[] times, float[] values, int desfase){

		if(audioSource == null) return 0f;
		if(audioSource.clip == null) return 0f;
		float dur = audioSource.clip.length;
		if(dur == 0f) return 0f;

		int rr = times.Length;
		float ct = audioSource.time;
		int ixOrig = -1;
		for(int z=0;z<rr-1;z++){
			if(ct >= times[z] && ct < times[z+1]){
				ixOrig = z;
				break;
			}
		}
		// A time before the first entry or past the last interval leaves -1, so with offset 0 it
		// clamps to slot 0.
		ixOrig += desfase;
		if(ixOrig < 0) ixOrig = 0;
		if(ixOrig >= rr) ixOrig = rr-1;

		return values[ixOrig];

	}

	/// <summary>
	/// Same lookup as GetAnimValueFromSource, but with a given time instead of an audio source's
	/// position.
	/// </summary>
	public float GetAnimValue(float cTime, float[] times, float[] values, int desfase){

		int rr = times.Length;
		int ixOrig = -1;
		for(int z=0;z<rr-1;z++){
			if(cTime >= times[z] && cTime < times[z+1]){
				ixOrig = z;
				break;
			}
		}
		ixOrig += desfase;
		if(ixOrig < 0) ixOrig = 0;
		if(ixOrig >= rr) ixOrig = rr-1;

		return values[ixOrig];
	}

	/// <summary>
	/// Search that resumes from lastSlot and also updates it. Unlike the overloads above, the last
	/// slot is open-ended and matches any time from its start on.
	/// </summary>
	public float GetAnimValue(float cTime, float[] times, float[] values, int desfase, ref int lastSlot, bool wrap = false){

		int rr = times.Length;
		if(lastSlot < 0) lastSlot = 0;
		int ixOrig = -1;

		for(int z=lastSlot;z<rr;z++){
			if(cTime >= times[z] && (z < rr-1 ? (cTime < times[z+1]) : true)){
				ixOrig = z;
				break;
			}
		}

		// With wrap, slots before lastSlot are also searched, which finds the slot again after
		// playback returns to the beginning.
		if(ixOrig < 0 && wrap){
			for(int z=0;z<lastSlot;z++){
				if(cTime >= times[z] && (z < rr-1 ? (cTime < times[z+1]) : true)){
					ixOrig = z;
					break;
				}
			}
		}



		// When no slot matches, such as a time before the first entry, slot 0 is used.
		if(ixOrig < 0) ixOrig = 0;
		if(ixOrig >= rr) ixOrig = rr-1;
		// Stored before the offset is added, so the offset never builds up across calls.
		lastSlot = ixOrig;

		// Example: slot 3 with offset -1 returns values[2]; slot 0 with offset -1 clamps to
		// values[0].
		int ixAnim = ixOrig + desfase;
		if(ixAnim < 0) ixAnim = 0;
		if(ixAnim >= rr) ixAnim = rr-1;

		return values[ixAnim];

	}
	#endregion

	#region Disk Save Load
	[ContextMenu("Load Spectrum from Disk")]
	public void edLoadCircuitsFromDisk(){
		LoadSpectrumFromDisk();
	}
	/// <summary>
	/// An empty argument selects Application.dataPath + "/" + nameOnDisk + ".txt". The arrays go by
	/// ref so the call can replace rtimes and rspectrum.
	/// </summary>
	public void LoadSpectrumFromDisk(string fromFile = ""){
		AnimCtrlr.LeeSpectrum(fromFile == "" ? Application.dataPath + "/" + nameOnDisk + ".txt" : fromFile, ref rtimes, ref rspectrum);
	}
	#endregion Disk Save Load

	[ContextMenu("Test Anim Rec")]
	public void TestAnimRecording(){
		if(audiosource == null) return;
		if(audiosource.clip == null) return;
		if(animTarget == null) return;
		float dur = audiosource.clip.length;
		if(dur == 0f) return;
		StopAllCoroutines();
		StartCoroutine(DoAnimRecording(animTarget,audiosource,rtimes,rspectrum, desfaseAnimAudio));
	}

	[ContextMenu("Test Array Anim Rec")]
	public void TestArrayAnimRecording(){
		if(audiosource == null) return;
		if(audiosource.clip == null) return;
		if(animTarget == null) return;
		float dur = audiosource.clip.length;
		if(dur == 0f) return;
		StopAllCoroutines();
		// Resets the scales to 1 first, because DoAnimRecordingArr records the current scales as
		// its base.
		for(int z=0;z<animArrayTarget.Length;z++)
			animArrayTarget[z].localScale = new Vector3(1f,1f,1f);
		StartCoroutine(DoAnimRecordingArr(animArrayTarget,audiosource,rtimes,rspectrum, desfaseArrayAudio1, desfaseArrayAudioResto));
		// The fade runs alongside the array animation as a separate coroutine.
		StartCoroutine(Fade(fadeImgs, fadeTime,fadeCurve, fadeFrom, fadeTo));
	}

	/// <summary>
	/// Starts with the panel hidden, the particle parent placed and every assigned particle system
	/// inactive until a celebration turns them on.
	/// </summary>
	private void OnEnable(){
		PrepareQuecos(false);
		RecalcScreenPosPS();

		if(ps0) ps0.gameObject.SetActive(false);
		if(ps1) ps1.gameObject.SetActive(false);
		if(ps2) ps2.gameObject.SetActive(false);
		if(ps3i) ps3i.gameObject.SetActive(false);
		if(ps3d) ps3d.gameObject.SetActive(false);
		if(ps4a) ps4a.gameObject.SetActive(false);
		if(ps4b) ps4b.gameObject.SetActive(false);
		if(psSa) psSa.gameObject.SetActive(false);
		if(psSb) psSb.gameObject.SetActive(false);
	}

	/// <summary>
	/// Places the panel by orientation when it is used, then the particle parent.
	/// </summary>
	public void RacalcScreenPos(){



		// Quecos front
		if(quecos){
			if(player.isVertical){
				panelQuecos.anchoredPosition = new Vector2(panelQuecos.anchoredPosition.x, quecosPosY_vert);
				panelQuecos.localScale = quecosScale_vert;
			}else{
				panelQuecos.anchoredPosition = new Vector2(panelQuecos.anchoredPosition.x, quecosPosY_hor);
				panelQuecos.localScale = quecosScale_hor;
			}
		}

		RecalcScreenPosPS();
	}

	public void RecalcScreenPosPS(){

		if(player.isVertical){
			// Example: horizontal with zoom 0.65 gives z = -420 + (-490 + 420) * 0.65 = -465.5.
			posicPS0_vert.z = Mathf.Lerp(minZ_ver, maxZ_ver, lastTouchZoom);
			if(psParent != null)
				psParent.transform.position = posicPS0_vert;
		}else{
			posicPS0_horz.z = Mathf.Lerp(minZ_hor, maxZ_hor, lastTouchZoom);
			if(psParent)
				psParent.transform.position = posicPS0_horz;
		}
	}

	/// <summary>
	/// Treats nuevoZoom as a ratio: below 1 steps the zoom down by 0.9, above 1 steps it up by
	/// 1.05, and exactly 1 only repositions.
	/// </summary>
	public void SetTouchZoom(float nuevoZoom){

		if(nuevoZoom < 1f){
			// se pilla el Zoom -
			if(lastTouchZoom <= 0f){
				lastTouchZoom = 0f;
				return;
			}
			if(lastTouchZoom < 0.1f){
				lastTouchZoom = 0.1f;
			}else{
				lastTouchZoom = lastTouchZoom * 0.9f;
			}
		}
		if(nuevoZoom > 1f){
			// se pilla el Zoom +
			if(lastTouchZoom >= 1f){
				lastTouchZoom = 1f;
				return;
			}
			if(lastTouchZoom < 0.1f){
				lastTouchZoom = 0.1f;
			}else{
				// This can go slightly past 1, for example 0.99 becomes 1.04; Mathf.Lerp clamps
				// its fraction, so z stays inside the range.
				lastTouchZoom = lastTouchZoom * 1.05f;
			}
		}

		RecalcScreenPosPS();
	}

	/// <summary>
	/// Shows or hides the panel, resets the fade image colours and places the panel for the current
	/// orientation.
	/// </summary>
	private void PrepareQuecos(bool on){

		panelQuecos.gameObject.SetActive(on);
		for(int z=0;z<animArrayTarget.Length;z++){
			fadeImgs[z].color = fadeFrom;
		}
		panelQuecos.gameObject.SetActive(on);

		if(player.isVertical){
			panelQuecos.anchoredPosition = new Vector2(panelQuecos.anchoredPosition.x, quecosPosY_vert);
			panelQuecos.localScale = quecosScale_vert;
		}else{
			panelQuecos.anchoredPosition = new Vector2(panelQuecos.anchoredPosition.x, quecosPosY_hor);
			panelQuecos.localScale = quecosScale_hor;
		}
	}

	/// <summary>
	/// Stops every coroutine, including the celebration loop, then hides the panel and particle
	/// systems so nothing is left showing.
	/// </summary>
	private void OnDisable(){
		StopAllCoroutines();
		panelQuecos.gameObject.SetActive(false);
		for(int z=0;z<animArrayTarget.Length;z++){
			fadeImgs[z].color = fadeFrom;
		}
		if(ps0) ps0.gameObject.SetActive(false);
		if(ps1) ps1.gameObject.SetActive(false);
		if(ps2) ps2.gameObject.SetActive(false);
		if(ps3i) ps3i.gameObject.SetActive(false);
		if(ps3d) ps3d.gameObject.SetActive(false);
		if(ps4a) ps4a.gameObject.SetActive(false);
		if(ps4b) ps4b.gameObject.SetActive(false);
		if(psSa) psSa.gameObject.SetActive(false);
		if(psSb) psSb.gameObject.SetActive(false);
	}

	[ContextMenu("Stop Anim")]
	public void StopAnim(){
		StopAllCoroutines();
	}

	[ContextMenu("Fade Stop Anim")]
	public void FadeStopAnim(){
		StartCoroutine(DoFadeStopAnim());
	}

	private IEnumerator DoFadeStopAnim(){
		// Waits for the fade to end before stopping, since stopping first would also end the fade.
		yield return StartCoroutine(Fade(fadeImgs, fadeTime,fadeCurve, fadeTo, fadeFrom));
		StopAllCoroutines();
	}

	/// <summary>
	/// Scales one element by its spectrum slot while the clip plays, starting from the element's
	/// current scale.
	/// </summary>
	IEnumerator DoAnimRecording(RectTransform rt, AudioSource au, float[] times, float[] values, int desfase){

		float rdur = au.clip.length;
		float clipTime = au.time;
		Vector3 rtsOrig = rt.localScale;
		int lastSlot = -1;
		int ixSlot = -1;

		while (clipTime < rdur) {
			// Ends when the time went backwards and the source has stopped; a loop that keeps
			// playing continues.
			if (au.time < clipTime && !au.isPlaying) break;
			clipTime = au.time;
			// No wrap here, so after the time goes back the search from the stored slot finds
			// nothing and falls back to slot 0.
			float valor = GetAnimValue(clipTime,times,values, desfase, ref ixSlot);
			if(ixSlot != lastSlot){
				lastSlot = ixSlot;
				Vector3 v = rtsOrig;
				v.x *= valor;
				v.y = v.x;
				rt.localScale = v;
			}
			yield return new WaitForSeconds (0f);
		}
	}

	/// <summary>
	/// Array form of DoAnimRecording: element z reads the slot plus z times desfaseGrupo, clamped,
	/// without blending between slots.
	/// </summary>
	IEnumerator DoAnimRecordingArr(RectTransform[] rt, AudioSource au, float[] times, float[] values, int desfase, int desfaseGrupo){

		float rdur = au.clip.length;
		float clipTime = au.time;
		int ll = rt.Length;
		int rr = values.Length;
		Vector3[] rtsOrig = new Vector3[ll];
		for(int z=0; z<ll; z++){
			rtsOrig[z] = rt[z].localScale;
		}
		int lastSlot = -1;
		int ixSlot = -1;

		while (clipTime < rdur) {
			if (au.time < clipTime && !au.isPlaying) break;
			clipTime = au.time;
			GetAnimValue(clipTime,times,values, desfase, ref ixSlot);
			if(ixSlot != lastSlot){
				lastSlot = ixSlot;
				for(int z=0; z<ll; z++){
					int ixAnim = lastSlot + (z * desfaseGrupo);
					if(ixAnim < 0) ixAnim = 0;
					if(ixAnim >= rr) ixAnim = rr-1;
					Vector3 v = rtsOrig[z];
					v.x *= values[ixAnim];
					v.y = v.x;
					rt[z].localScale = v;
				}
			}
			yield return new WaitForSeconds (0f);
		}
	}

	/// <summary>
	/// Uses Time.realtimeSinceStartup, so the fade keeps its length when Time.timeScale changes.
	/// </summary>
	IEnumerator Fade(Image[] img, float timeAnim, AnimationCurve ac, Color from, Color to){

		float duration = timeAnim;
		int li = img.Length;
		float starttime =  Time.realtimeSinceStartup;

		while (true) {
			float ctime = Time.realtimeSinceStartup - starttime;
			if(ctime > duration) break;
			// t goes from 0 to 1 over the duration and is shaped by the curve before the colour
			// blend.
			float t = ctime / duration;
			for(int z=0;z<li;z++){
				img[z].color = Color.Lerp(from,to, ac.Evaluate(t));
			}
			yield return new WaitForSeconds (0f);
		}

		// Sets the final colour exactly, since the last frame inside the loop usually falls short
		// of t = 1.
		for(int z=0;z<li;z++){
			img[z].color = to;
		}

	}
}
