/*
 * Runs one player's character picker on the selection screen. Each animation chain of the player's
 * sprite stands for a character, so stepping through the chains changes SelectedCharacter and
 * recomputes IsFemale, which then picks the male or female confirm and cancel cues. The
 * constructor adds the picker to Global.GameData.CharacterLists. Scale shows the state: 5 while
 * choosing, 3 once confirmed or selected.
 */
using System;
using FlatRedBall;
using FlatRedBall.Graphics.Animation;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using FlatRedBall.Math.Geometry;
using Tap.Utilities.Audio;

namespace Tap.Data
{
	public class CharacterList : PositionedObject
	{
		public Scene Visuals;
		public String SelectedCharacter;
		public int PlayerNumber;
		public Sprite sprite;

		private bool confirmed = false;

		public bool OkHeld = false;

		public bool IsFemale = false;

		/// <summary>
		/// The getter reads the backing field, while the setter goes through SwitchConfirm so the
		/// sprite scale and the flag always change together.
		/// </summary>
		public bool Confirmed {
			get {
				return confirmed;
			}
			set {
				SwitchConfirm(value);
			}
		}
	
		private void SwitchConfirm(bool value)
		{
			if (value== true)
			{
				sprite.ScaleX = 3;
				sprite.ScaleY = 3;
				
			}
			else
			{
				sprite.ScaleX = 5;
				sprite.ScaleY = 5;
			}
			confirmed = value;
		}
		
		
		
		public CharacterList(String name, int playerNumber)
		{
			Visuals = FlatRedBallServices.Load<Scene>("Content/Entities/PlayerSelect/Visuals", "Global");
			
			Visuals.AddToManagers();
			SelectedCharacter = name;
			PlayerNumber = playerNumber;
			// The sprite is found by the player number as text, so player 2 shows and drives the
			// sprite named "2".
			Visuals.Sprites.FindByName(playerNumber.ToString()).Visible = true;
			Visuals.AttachTo(this, true);
			sprite = Visuals.Sprites.FindByName(playerNumber.ToString());
			sprite.ScaleX = 5;
			sprite.ScaleY = 5;
			// A null name starts on the first chain and takes that chain's name; otherwise the
			// chain is chosen by name, so the given name must match one of the sprite's chains.
			if (SelectedCharacter==null)
			{
				sprite.CurrentChainIndex = 0;
				sprite.CurrentFrameIndex = 0;
				SelectedCharacter = sprite.CurrentChainName;
			}
			else
			{
				sprite.CurrentChainName = name;
				SelectedCharacter = name;
			}
				
			SetCharacterSex(SelectedCharacter);
			
			Global.GameData.CharacterLists.Add(this);
		}

		private void SetCharacterSex (string selectedCharacter)
		{
			// Only the exact, case-sensitive names Minna and Becca count as female; every other
			// chain name is treated as male.
			switch (selectedCharacter)
			{
				case "Minna":
				IsFemale = true;
				break;
				case "Becca":
				IsFemale = true;
				break;
				default:
				IsFemale = false;
				break;
				
			}
		}

		public void HideSprite()
		{
			this.sprite.Visible = false;
		}
		
		public void ShowSprite()
		{
			this.sprite.Visible = true;
		}
		
		public void Select()
		{
			SelectedCharacter = sprite.CurrentChainName;
			sprite.ScaleX = 3;
			sprite.ScaleY = 3;
		}
		
		public void Destroy()
		{
			Visuals.RemoveFromManagers();
		}


		public void SelectNextCharacter()
		{
			StepSelectedCharacter(1);
			
		}
		
		public void SelectPreviousCharacter()
		{
			StepSelectedCharacter(-1);
		}

		public void SayConfirm()
		{
			if (IsFemale)
				SoundPlayer.PlayCue("ConfirmFemale");
			else
				SoundPlayer.PlayCue("ConfirmMale");

		}


		public void SayCancel()
		{
			if (IsFemale)
				SoundPlayer.PlayCue("CancelFemale");
			else
				SoundPlayer.PlayCue("CancelMale");
		}
		

		private void StepSelectedCharacter(int step)
		{
			this.sprite.Visible = false;
			// The index wraps in both directions: with 4 chains, stepping +1 from index 3 gives 0
			// and stepping -1 from index 0 gives 3.
			int newIndex = sprite.CurrentChainIndex + step;
			if (newIndex >= sprite.AnimationChains.Count)
			{
				newIndex = 0;
			}
			else if (newIndex < 0)
			{
				newIndex = sprite.AnimationChains.Count - 1;
			}
			
			sprite.CurrentChainName = sprite.AnimationChains[newIndex].Name;
			
			SelectedCharacter = sprite.CurrentChainName;
			SetCharacterSex(SelectedCharacter);
			this.sprite.Visible = true;
		}
	}
}
