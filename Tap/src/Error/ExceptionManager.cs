/*
 * Runs as a separate game that shows a caught exception in place of the crashed one. LoadContent
 * builds the drawing resources and an input map that binds A and B on both gamepad and keyboard.
 * Update exits on B, and on A opens the Guide's message composer for the player who pressed it.
 * Each player's permission to send messages is checked and cached, and Draw reads that cache to
 * choose between the send prompt and a refusal line.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using Microsoft.Xna.Framework.GamerServices;
using FlatRedBall;

namespace Tap.Error
{
    public class ExceptionManager : Game
    {
        const string gamerTag = "Galdetra";
        const string email = "support@syredor.com";
        const string ActionExit = "Exit";
        const string ActionSendMessage = "SendMessage";

        readonly Exception exception;
        GameInput input;

        SpriteBatch batch;
        SpriteFont font;
        Texture2D texture;        

        bool? isSendMessageAllowed = null;
        PlayerIndex? controllingPlayer = null;

        public ExceptionManager( Exception e )
        {
            exception = e;
            Content.RootDirectory = "Content";
        }

        protected override void Initialize()
        {
            // MonoGame sizes the window to the back buffer only when a change is applied, as
            // base.Initialize would do: the crash screen is a window of the game's size.
            GraphicsDeviceManager graphics = (GraphicsDeviceManager)Services.GetService(typeof(IGraphicsDeviceManager));
            graphics.IsFullScreen = false;
            graphics.ApplyChanges();
            // base.Initialize is not called, so content is loaded only through this explicit call,
            // before gamer services are set up.
            LoadContent();
            // Gamer services may already be running from the game that crashed, so they are only
            // initialized when they are not running; the window handle ties the Guide's screens to
            // this window.
            if ( ! GamerServicesDispatcher.IsInitialized )
                GamerServicesDispatcher.Initialize( Services );
            GamerServicesDispatcher.WindowHandle = Window.Handle;
        }
        protected override void LoadContent()
        {
            batch = new SpriteBatch( GraphicsDevice );
            font = Content.Load<SpriteFont>( "Fonts/Console" );
            texture = Content.Load<Texture2D>( "Images/error" );

            input = new GameInput();
            input.AddGamePadInput( ActionExit, Buttons.B, true );
            input.AddKeyboardInput( ActionExit, Keys.B, true );
            input.AddGamePadInput( ActionSendMessage, Buttons.A, true );
            input.AddKeyboardInput( ActionSendMessage, Keys.A, true );
        }

        protected override void Update( GameTime gameTime )
        {
            if ( input != null )
            {
                input.BeginUpdate();

                if ( input.IsPressed( ActionExit ) )
                    Exit();

                PlayerIndex index;
                if ( input.IsPressed( ActionSendMessage, null, out index ) )                               
                    SendMessage( index );                
                    
                   

                input.EndUpdate();
            }

        }

        void SendMessage( PlayerIndex theControllingPlayer )
        {
            if ( ! Guide.IsVisible && IsSendMessageAllowed( theControllingPlayer ) )
            {

                string message = "Error Report: " + this.exception.ToString();
                    // The report is the full exception text cut to at most 255 characters: a
                    // 1,000-character report sends its first 255, while a 120-character report is
                    // sent whole.
                    Guide.ShowComposeMessage( theControllingPlayer, message.Substring(0, Math.Min(255, message.Length)), null );
            }
        }

        bool IsSendMessageAllowed( PlayerIndex theControllingPlayer )
        {
            // The privilege check reruns only on the first request or when a different player
            // presses A; otherwise the cached answer is returned.
            if ( ! isSendMessageAllowed.HasValue || theControllingPlayer != controllingPlayer )
            {
                controllingPlayer = theControllingPlayer;

                SignedInGamer gamer = Gamer.SignedInGamers[ theControllingPlayer ];
                // Sending needs a signed-in Live profile whose communication privilege is
                // Everyone; no profile, a profile that is not on Live, or a friends-only setting
                // all give false.
                if ( gamer == null || ! gamer.IsSignedInToLive || gamer.Privileges.AllowCommunication != GamerPrivilegeSetting.Everyone )
                    isSendMessageAllowed = false;
                else
                    isSendMessageAllowed = true;
            }

            return isSendMessageAllowed.Value;
        }

        protected override void Draw( GameTime gameTime )
        {
            if ( batch == null )
                return;

            GraphicsDevice.Clear(Color.Black);
            Vector2 position = new Vector2( GraphicsDevice.Viewport.TitleSafeArea.X, GraphicsDevice.Viewport.TitleSafeArea.Y );
            // The image's x is the safe area's width minus the texture's width: a 256-wide texture
            // in a 1152-wide safe area is drawn at x 896, level with the top of the safe area.
            Vector2 moveover = new Vector2( GraphicsDevice.Viewport.TitleSafeArea.Width - texture.Width, GraphicsDevice.Viewport.TitleSafeArea.Y );

            batch.Begin();

            batch.Draw(texture, moveover, Color.White);
            batch.DrawString( font, " Today's useless error message is: Code 4" + Environment.NewLine + Environment.NewLine + " So sorry...", position, Color.White );

            // Until A has been pressed the permission is unknown, so the send prompt is shown; the
            // blue refusal appears only after a check fails.
            if (!isSendMessageAllowed.HasValue || isSendMessageAllowed.Value)                
                batch.DrawString( font, "Press A to send the error message to the developer. " + Environment.NewLine + "You must choose to manually enter the gamertag " + Environment.NewLine + gamerTag + " to send the message to.", position + new Vector2( 0, 80 ), Color.White );
            else
                batch.DrawString( font, "Profile unable to send messages. Thanks for trying!", position + new Vector2( 0, 80 ), Color.Blue);

            batch.DrawString( font, " You can help by sending the info below " + Environment.NewLine + " to " + email, position + new Vector2( 0, 195 ), Color.White );            
            batch.DrawString( font, " Press B to Exit", position + new Vector2(0, 280), Color.White);
            batch.DrawString( font, exception.Message, position + new Vector2( 0, 325 ), Color.White );
            batch.DrawString( font, exception.StackTrace, position + new Vector2( 0, 350 ), Color.White );
            batch.End();
        }
    }
}
