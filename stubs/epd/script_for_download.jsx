RVw5T8g8Mjgk3JsjC+cvlA==
