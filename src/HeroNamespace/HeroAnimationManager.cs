/*
 * Drives the laser descent that opens each run. On game start it sets the ground reference,
 * initialises the digging manager and starts the laser animation; when that animation reports it
 * has started, the ground particles, hero, lift, laser container and camera are tweened down to
 * the hero's grid cell. When the hero's tween ends, HeroStopped puts away the laser parts, shows
 * the run UI and nudges the hero to its start point, whose completion sets the insane dig count
 * and starts the first dropping phase. LaserStopped runs when the whole sequence ends and removes
 * the laser rows.
 */
using UnityEngine;
using System;
using Gameplay;
using DG.Tweening;
using UINamespace;

namespace HeroNamespace
{
	public class HeroAnimationManager : MonoBehaviour
	{
		private static HeroAnimationManager Instance { get; set; }

		public Position position;

		private GroundManager _groundManager;
		private LaserDustAnimation _dustAnimation;

		void Awake()
		{
			Instance = this;
			AddListeners();
		}

		void Start()
		{
			position = GetComponent<Position>();
		}

		private void InitGroundManager()
		{
			_groundManager = GameManager.Instance.Ground;
		}

		private void AddListeners()
		{
			GameController.Instance.GameStarted += OnGameStarted;
		}

		private void OnGameStarted()
		{
			// Detached straight away, so a later GameStarted does not start the laser again.
			GameController.Instance.GameStarted -= OnGameStarted;

			InitGroundManager();
			DiggingManager.Instance.Init();
			StartLaser();
		}

		private void StartLaser()
		{
			Laser.Instance.AnimationStartedEvent += OnLaserAnimationStarted;
			_dustAnimation = GameManager.Instance.LaserDustGo.GetComponent<LaserDustAnimation>();

			Laser.Instance.StartAnimation();
		}

		private void OnLaserAnimationStarted()
		{
			StartLightningMove();
		}

		private void StartLightningMove()
		{
			const float duration = 1.3f;
			// Target y is the hero's grid cell minus HeroVerticalShift; the laser container stops
			// 8 units above it and the camera at its own fixed offset.
			var goalY = _groundManager.GetCellAt(position.col, position.row).position.y - Hero.HeroVerticalShift;
			ParticleSystem particle = Laser.Instance.groundParticlesParent.Find("CellDestroyingWithLaser").GetComponent<ParticleSystem>();
			// The particles move over 2.6 seconds from the start, while the other tweens begin at
			// 0.8 + 0.4 = 1.2 seconds and end at 2.5 seconds.
			Laser.Instance.groundParticlesParent.DOMoveY(goalY, duration * 2).SetEase(Ease.OutQuad).Play();

			DOVirtual.DelayedCall(0.8f, () =>
			{
				StartDustAnimation(duration);

				var sequence = DOTween.Sequence();
				// The hero's tween calls HeroStopped, which can run before the sequence's
				// LaserStopped.
				sequence.Insert(0.4f, transform.DOMoveY(goalY, duration).OnComplete(HeroStopped).SetEase(Ease.OutQuad));
				sequence.Insert(0.4f, Laser.Instance.lift.DOMoveY(goalY, duration).SetEase(Ease.OutQuad));
				sequence.Insert(0.4f, Laser.Instance.laserContainer.DOMoveY(goalY + 8, duration).SetEase(Ease.OutQuad));
				sequence.Insert(0.4f, CameraController.Instance.transform.DOMoveY(goalY + CameraController.YShift, duration).SetEase(Ease.OutQuad));
				sequence.Play().OnComplete(LaserStopped);
			}).Play();
		}

		private void LaserStopped()
		{
			GameManager.Instance.RemoveLaserRows();
			Laser.Instance.HideLaserAnimation();
			Laser.Instance.bottomPanel.gameObject.SetActive(true);
		}

		private void HeroStopped()
		{
			Laser.Instance.HideElevator();
			MoveHeroToDiggingStartPoint();
			Laser.Instance.DisableLaserPart();
			CameraController.Instance.StartFollow(transform);

			GameManager.Instance.Hero.StartInsaneAnimationIfNeeded();
			GameManager.Instance.Hero.HeroCapacityControll.Show();

			GameManager.Instance.Hero.HeroStopped();

			GameUIManager.Instance.ShowDoubleEarningLabel();
			GameUIManager.Instance.TopBar.Show();
		}

		private void InitInputListeners()
		{
			DiggingManager.Instance.AddInputListeners();
		}

		private void StartDustAnimation(float duration)
		{
			// With a duration of 1.3, the dust plays 0.3 seconds after the outer delayed call, 1.1
			// seconds into the descent.
			DOVirtual.DelayedCall(duration - 1, () =>
			{
				_dustAnimation.Play(_groundManager.GetCellAt(position.col, position.row).position.y);
			}).Play();
		}

		private void MoveHeroToDiggingStartPoint()
		{
			transform.DOMove(new Vector3(transform.position.x, transform.position.y - 0.2f, -0.2f), 0.2f).OnComplete(() =>
			{
				// Only an Insane hit gives four insane digs; any other hit gives none.
				DiggingManager.Instance.InsaneDigsCount = (Laser.Instance.GaugeHitType.Equals(GaugeHit.Insane)) ? 4 : 0;
				DiggingManager.Instance.StartDroppingPhase();
				GameUIManager.Instance.ShowBtnAutoDig();
			}).Play();
		}
	}
}
