/*
 * Runs a snake game on a 20 by 20 grid. A DispatcherTimer calls Step every 150 ms: Step moves the
 * snake, grows it on food or ends the game, then redraws the canvas. Key presses only choose the
 * next direction, which Step takes over at its next tick. NewGame resets the snake, the direction
 * and the food, then restarts the timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace BRADEZA.SolviMex.Controls.WPF.Game
{
    /// <summary>
    /// The snake game that the about dialog opens on Shift+click: the arrow keys steer the snake to the food,
    /// each bite makes it longer; hitting the wall or itself ends the game, the space bar starts a new one.
    /// </summary>
    public class SnakeGame : Window
    {
        private const int Cells = 20;
        /// <summary>
        /// Each cell is 16 pixels, so the canvas is 320 by 320 pixels.
        /// </summary>
        private const int CellSize = 16;

        private readonly Canvas field = new Canvas { Width = Cells * CellSize, Height = Cells * CellSize, Background = Brushes.Black };
        private readonly DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(150) };
        private readonly Random random = new Random();
        /// <summary>
        /// The snake's cells in grid units, head first; its length minus one is the score shown in
        /// the title.
        /// </summary>
        private readonly List<Point> snake = new List<Point>();
        private Vector direction;
        /// <summary>
        /// Set by the keys and copied into direction once per tick, so the turn-back check compares
        /// against the direction actually moved.
        /// </summary>
        private Vector nextDirection;
        private Point food;

        public SnakeGame()
        {
            Title = "Snake";
            Content = field;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            timer.Tick += (sender, e) => Step();
            KeyDown += OnKeyDown;
            // Stops the timer so that Step no longer runs for a closed window.
            Closed += (sender, e) => timer.Stop();
            NewGame();
        }

        private void NewGame()
        {
            snake.Clear();
            // The snake starts as one cell at (10, 10), moving right.
            snake.Add(new Point(Cells / 2, Cells / 2));
            direction = nextDirection = new Vector(1, 0);
            PlaceFood();
            Draw();
            timer.Start();
        }

        private void PlaceFood()
        {
            // Draws random cells until it finds one that is not part of the snake.
            do
            {
                food = new Point(random.Next(Cells), random.Next(Cells));
            }
            while (snake.Contains(food));
        }

        private void Step()
        {
            direction = nextDirection;
            Point head = snake[0] + direction;
            // The tail is left out of the check because it moves away in this step, so a snake of
            // four may enter the cell its tail is leaving.
            if (head.X < 0 || head.Y < 0 || head.X >= Cells || head.Y >= Cells || snake.Take(snake.Count - 1).Contains(head))
            {
                timer.Stop();
                Title = $"Snake - Spiel vorbei, {snake.Count - 1} Punkte (Leertaste: neues Spiel)";
                return;
            }
            snake.Insert(0, head);
            if (head == food)
            {
                PlaceFood();
            }
            else
            {
                // Without food the tail is dropped and the length stays the same; on food the tail
                // is kept, so the snake grows by one.
                snake.RemoveAt(snake.Count - 1);
            }
            Title = $"Snake - {snake.Count - 1} Punkte";
            Draw();
        }

        private void Draw()
        {
            field.Children.Clear();
            AddCell(food, Brushes.Red);
            snake.ForEach(part => AddCell(part, Brushes.LimeGreen));
        }

        private void AddCell(Point cell, Brush brush)
        {
            var rectangle = new Rectangle { Width = CellSize - 1, Height = CellSize - 1, Fill = brush };
            Canvas.SetLeft(rectangle, cell.X * CellSize);
            Canvas.SetTop(rectangle, cell.Y * CellSize);
            field.Children.Add(rectangle);
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Any other key, such as Space, keeps the current direction.
            Vector turn = e.Key switch
            {
                Key.Left => new Vector(-1, 0),
                Key.Right => new Vector(1, 0),
                Key.Up => new Vector(0, -1),
                Key.Down => new Vector(0, 1),
                _ => direction
            };
            // The snake cannot turn back into itself.
            if (turn != -direction)
            {
                // Example: moving right, pressing Up and then Left within one tick. Up is taken,
                // but Left still equals the reverse of direction and is dropped.
                nextDirection = turn;
            }
            // A new game starts only while the timer is stopped, which happens only after a game
            // has ended.
            if (e.Key == Key.Space && !timer.IsEnabled)
            {
                NewGame();
            }
        }
    }
}
